/*
 * Small helpers: copy a color with a new alpha, group an int's digits with spaces, replace a
 * vector's z, and test or set single bits of an int.
 */
using System;
using DG.Tweening;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.Serialization;
using Random = UnityEngine.Random;

public static class Extensions
{

	public static Color WithAlpha(this Color baseColor, float alpha)
	{
		var c = baseColor;
		c.a = alpha;
		return c;
	}

	public static string Formatted(this int num)
	{
		var str = num.ToString();
		// The leading group gets 1 to 3 characters so the rest splits evenly into threes;
		// "1234567" has length 7, (7+2)%3+1 = 1, giving "1 234 567".
		var firstCount = (str.Length + 2) % 3 + 1;
		var result = str.Substring(0, firstCount);
		for (int i = firstCount; i < str.Length; i += 3)
		{
			result = result + " " + str.Substring(i, 3);
		}

		return result;
	}

	public static Vector3 WithZ(this Vector2 p, float z)
	{
		return new Vector3(p.x, p.y,z);
	}
	
	public static Vector3 WithZ(this Vector3 p, float z)
	{
		return new Vector3(p.x, p.y,z);
	}

	public static bool GetBit(this int n, int index)
	{
		return (n & (1 << index)) != 0;
	}

	public static int SetBit(this int n, int index)
	{
		if (n.GetBit(index))
		{
			return n;
		}

		// Adding the bit works like OR here because the check above proved it clear.
		n += 1 << index;
		return n;
	}
	
}
