/*
 * Controls one character slot on screen: its visibility through a cached GameObject, an option
 * sprite toggled on its own, and a name plate that is reset along with the slot. PlateChange reads
 * a script line's plate name. When that name is empty or "無" it hides the slot and resets the
 * plate; with any other name it leaves the slot's visibility as it is.
 */
using static TextPlate;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

public class CharacterBase : MonoBehaviour
{
    [SerializeField]
    UISprite character;
    [SerializeField]
    UISprite option;
    [SerializeField]
    NamePlate nameplate;
    GameObject cache_gameobj;
    Dictionary<string, Sprite> facelist = new Dictionary<string, Sprite>();

    public bool IsActive
    {
        get
        {
            return this.CacheGameObj.activeSelf;
        }
        set
        {
            this.CacheGameObj.SetActive(value);
        }
    }

    /// <summary>
    /// Stores the component's own GameObject on first read, so later IsActive calls reuse the same
    /// reference.
    /// </summary>
    public GameObject CacheGameObj
    {
        get
        {
            if (cache_gameobj == null)
            {
                cache_gameobj = gameObject;
            }
            return cache_gameobj;
        }
    }

    public NamePlate Nameplate
    {
        get
        {
            return nameplate;
        }
    }

    public bool IsOption
    {
        get
        {
            return this.option.cachedGameObject.activeSelf;
        }
        set
        {
            this.option.SetActive(value);
        }
    }

    /// <summary>
    /// Hides the slot and resets the name plate, but leaves IsOption as it is.
    /// </summary>
    public void Init()
    {
        this.IsActive = false;
        this.nameplate.Init();
    }

    public void CharacterColor(bool dark)
    {
    }

    /// <summary>
    /// This can only turn an already visible slot off or leave it on; a hidden slot stays hidden
    /// whatever active is.
    /// </summary>
    public void PlateActive(bool active)
    {
        if (this.IsActive)
        {
            this.IsActive = active;
        }
    }

    public void PlateColor(bool dark)
    {
    }

    public void PlateChange(TextData.Data.Content.Line linedeta)
    {
        string platename = linedeta.platename;
        string face = linedeta.face;
        string pointtype = linedeta.pointtype;
        string platetype = linedeta.platetype;
        // A null, empty or "無" name counts as no speaker, so the slot is hidden and the plate
        // reset whatever face or type the line carries.
        if (string.IsNullOrEmpty(platename) || platename == "無")
        {
            this.IsActive = false;
            this.nameplate.Init();
        }
        else
        {
            // Only a slot that is already visible gets its plate color set here.
            if (this.IsActive)
            {
                this.PlateColor(false);
                string text = platename;
                if (text.Contains("？？？("))
                {
                    text = MyExtention.MultipleReplace(text, string.Empty, new string[]
                    {
                        "？？？(",
                        ")"
                    });
                }
                else if (text.Contains("無("))
                {
                    text = MyExtention.MultipleReplace(text, string.Empty, new string[]
                    {
                        "無(",
                        ")"
                    });
                }
            }
            if (platename.Contains("無("))
            {
                return;
            }
            if (platename.Contains("？？？("))
            {
                platename = "？？？";
            }
        }
    }
}
