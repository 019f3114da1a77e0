// Stands in for PUN's PhotonView and Photon.MonoBehaviour: RPCs run by name on the view's object for the local client and are logged for the others.
using System;
using System.Reflection;
using UnityEngine;

namespace Photon
{
	public class MonoBehaviour : UnityEngine.MonoBehaviour
	{
		public PhotonView photonView
		{
			get { return GetComponent<PhotonView>(); }
		}
	}
}

public class PhotonView : Photon.MonoBehaviour
{
	/// <summary>Every view in this process is the local client's; other players' objects live on their own devices.</summary>
	public bool isMine
	{
		get { return true; }
	}

	public void RPC(string methodName, PhotonTargets target, params object[] parameters)
	{
		if (!PhotonNetwork.connected)
		{
			Debug.LogError("PUN: RPC " + methodName + " while not connected");
			return;
		}
		Debug.Log("PUN RPC " + methodName + "(" + string.Join(", ", parameters) + ") to " + target);
		bool local = target == PhotonTargets.All || target == PhotonTargets.AllBuffered || target == PhotonTargets.AllViaServer
			|| (target == PhotonTargets.MasterClient && PhotonNetwork.isMasterClient);
		if (local)
			Execute(methodName, parameters, false);
	}

	/// <summary>Runs the [RPC] method of that name on each script of this object.</summary>
	internal void Execute(string methodName, object[] parameters, bool quiet)
	{
		bool found = false;
		foreach (UnityEngine.MonoBehaviour script in GetComponents<UnityEngine.MonoBehaviour>())
		{
			MethodInfo method = FindRpc(script.GetType(), methodName, parameters.Length);
			if (method == null)
				continue;
			found = true;
			try
			{
				method.Invoke(script, FromWire(method, parameters));
			}
			catch (TargetInvocationException e)
			{
				EngineHost.Exceptions.Add(e.InnerException);
				Debug.LogError(e.InnerException.ToString());
			}
			catch (ArgumentException)
			{
				Debug.LogError("PUN: RPC " + methodName + " got arguments of the wrong types");
			}
		}
		if (!found && !quiet)
			Debug.LogError("PUN: no [RPC] method " + methodName + " with " + parameters.Length + " parameters on " + gameObject.name);
	}

	/// <summary>A player travels as his ID; the receiver gets that player of the room.</summary>
	static object[] FromWire(MethodInfo method, object[] parameters)
	{
		object[] args = (object[])parameters.Clone();
		ParameterInfo[] types = method.GetParameters();
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] is int && types[i].ParameterType == typeof(PhotonPlayer))
				args[i] = Array.Find(PhotonNetwork.playerList, p => p.ID == (int)parameters[i]);
		}
		return args;
	}

	static MethodInfo FindRpc(Type type, string methodName, int count)
	{
		for (; type != null && type != typeof(UnityEngine.MonoBehaviour); type = type.BaseType)
		{
			foreach (MethodInfo method in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (method.Name == methodName && method.GetParameters().Length == count && method.IsDefined(typeof(RPC), true))
					return method;
			}
		}
		return null;
	}
}
