/*
 * Base for UI controls that finds the camera that renders them. If none is assigned, Start takes
 * the camera of the nearest ancestor transform, and if there is none it falls back to Camera.main.
 */
using UnityEngine;

public class ControlBase : MonoBehaviour
{
		public Camera viewCamera;
		public bool isDisabled;

		protected virtual void Awake()
		{
		}

		protected virtual void Start()
		{
				if(viewCamera == null)
				{
						Transform curTransform = transform;
						while(curTransform && curTransform.camera == null)
						{
								curTransform = curTransform.parent;
						}
			
						if(curTransform && curTransform.camera != null)
								viewCamera = curTransform.camera;
			
						if(viewCamera == null)
								viewCamera = Camera.main;
				}
		}
}
