/*
 * Static helpers: a generic clamp extension, degree and radian conversion, one shared
 * System.Random, and rounding up to a power of two.
 */
using UnityEngine;
using System;

/// <summary>
/// 汎用処理集
/// </summary>
public static class Utility {
	public static T Clamp<T>(this T val, T min, T max) where T : IComparable<T> {
		return val.CompareTo(min) < 0 ? min : val.CompareTo(max) > 0 ? max : val;
	}
	public static float Deg2Rad(float deg)
	{
		return (float)(deg / 180f * Math.PI);
	}
	public static float Rad2Deg(float rad)
	{
		return (float)(rad * 180f / Math.PI);
	}
	static System.Random rand = new System.Random();

	static public int Rand(int a = 0)
	{
		return rand.Next(a);
	}

	/// <summary>
	/// 渡された数をビット化する(切り上げ)
	/// </summary>
	/// <param name="t">調整する値</param>
	/// <param name="minBit">最小値+1;(2^n)</param>
	/// <returns></returns>
	public static int adjust2pow(int t,int minBit)
	{
		// adjust2pow(100, 4) starts at 16 and doubles to 32, 64 and 128. A value that is already a
		// power stops at itself, so 64 gives 64.
		minBit = 1<<minBit;
		while ( t > minBit ) minBit <<= 1;
		return minBit;
	}
	
}
