/*
 * Applies a sorting layer name and order in layer to every Renderer on this GameObject, on Awake
 * and whenever inspector values change, in edit mode too. The property setters store the value and
 * push it to all renderers, so Awake and OnValidate assign the fields to themselves to trigger
 * that push.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(Renderer))]
public class SortingLayer : MonoBehaviour
{
    [SerializeField]
    int orderInLayer;

    Renderer _renderer;

    #region Members
    [SerializeField,SortingLayerAttribute]
    private string layerName = "Default";
    public string LayerName
    {
        get { return layerName; }
        set
        {
            layerName = value;
            Renderer[] renderers = GetComponents<Renderer>();
            foreach (Renderer renderer in renderers)
            {
                renderer.sortingLayerName = layerName;
            }
        }
    }
    public int OrderInLayer
    {
        get { return orderInLayer; }
        set
        {
            orderInLayer = value;
            Renderer[] renderers = GetComponents<Renderer>();
            foreach (Renderer renderer in renderers)
            {
                renderer.sortingOrder = orderInLayer;
            }
        }
    }
    #endregion

    void Awake()
    {
        this.LayerName = this.layerName;
        this.OrderInLayer = this.orderInLayer;
    }

    void OnValidate()
    {
        this.LayerName = this.layerName;
        this.OrderInLayer = this.orderInLayer;
    }
}
/// <summary>
/// Empty marker attribute with no data; applying it changes nothing unless other code reads it.
/// </summary>
class SortingLayerAttribute : PropertyAttribute
{

}
