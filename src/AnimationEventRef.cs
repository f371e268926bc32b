/*
 * Bridges animation events to code. A clip's event calls one of the fixed methods Method1 to
 * Method6, and each forwards to the delegate registered at the same position in Init. A slot with
 * no delegate does nothing, and _methods lists the bound method names so clips can be matched to
 * them.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class AnimationEventRef : MonoBehaviour
{
	List<Action> MethodsToCall;

	[Header("Names of referred methods")]
	public string[] _methods;

	public void Init(params Action[] methods)
	{
		MethodsToCall = new List<Action>();
		MethodsToCall.AddRange(methods);
		_methods = new string[methods.Length];
		for (int i = 0; i < methods.Length; i++)
		{
			_methods[i] = methods[i].Method.Name;
		}
	}

	public void Method1()
	{
		if (MethodsToCall.Count >= 1)
			MethodsToCall[0]();
	}
	public void Method2()
	{
		if(MethodsToCall.Count >= 2)
			MethodsToCall[1]();
	}
	public void Method3()
	{
		if (MethodsToCall.Count >= 3)
			MethodsToCall[2]();
	}
	public void Method4()
	{
		if (MethodsToCall.Count >= 4)
			MethodsToCall[3]();
	}
	public void Method5()
	{
		if (MethodsToCall.Count >= 5)
			MethodsToCall[4]();
	}
	public void Method6()
	{
		if (MethodsToCall.Count >= 6)
			MethodsToCall[5]();
	}
}
