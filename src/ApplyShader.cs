/*
 * Reassigns each child renderer's shader by looking it up again by name with Shader.Find.
 */
using UnityEngine;
using System;

public class ApplyShader : MonoBehaviour {
	
	private MeshRenderer[] meshRenderers;
	
	private string[] shaders;
	
	void Awake () {
		try
		{
			meshRenderers=gameObject.GetComponentsInChildren<MeshRenderer>();
			// Slots stay null for renderers without a shared material, so the second loop skips
			// them.
			shaders=new string[meshRenderers.Length];
			for(var i=0;i<meshRenderers.Length;i++){
				if(meshRenderers[i].sharedMaterial!=null)
					shaders[i]=meshRenderers[i].material.shader.name;
			}		
			for(var i=0;i<meshRenderers.Length;i++){
				if(shaders[i]!=null)
					meshRenderers[i].sharedMaterial.shader=Shader.Find(shaders[i]);
				
			}
			meshRenderers=null;
			shaders=null;
		}
		catch(Exception){}
	}
}
