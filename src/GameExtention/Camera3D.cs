/*
 * At Awake, finds a tk2dCamera on this object or its children, including inactive ones, and
 * exposes its background colour. With no camera the getter returns gray and the setter does
 * nothing.
 */
using UnityEngine;

namespace GameExtention
{
    public class Camera3D : MonoBehaviour
    {
        tk2dCamera camera;

        /// <summary>
        /// 描画背景色
        /// </summary>
        public Color BackGroundColor
        {
            get
            {
                Color color = Color.gray;
                if (camera != null)
                {
                    color = camera.ScreenCamera.backgroundColor;
                }

                return color;
            }

            set
            {
                if (camera != null)
                {
                    camera.ScreenCamera.backgroundColor = value;
                }
            }
        }

        void Awake()
        {
            camera = GetComponentInChildren<tk2dCamera>(true);
        }

    }
}
