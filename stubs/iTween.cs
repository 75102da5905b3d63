// Stand-in for the iTween tween library: MoveTo puts the object at the given axis values at once.
using System.Collections;
using UnityEngine;

public class iTween
{
	public static Hashtable Hash(params object[] args)
	{
		Hashtable hash = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			hash[args[i]] = args[i + 1];
		}
		return hash;
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		bool isLocal = args["islocal"] is bool local && local;
		Vector3 p = isLocal ? target.transform.localPosition : target.transform.position;
		p = new Vector3(Axis(args, "x", p.x), Axis(args, "y", p.y), Axis(args, "z", p.z));
		if (isLocal)
		{
			target.transform.localPosition = p;
		}
		else
		{
			target.transform.position = p;
		}
	}

	static float Axis(Hashtable args, string axis, float current)
	{
		return args.ContainsKey(axis) ? System.Convert.ToSingle(args[axis]) : current;
	}
}
