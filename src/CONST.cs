/*
 * Holds layer and version constants and debug switches, and wraps Unity logging so that messages
 * go out only while LOG is set. Warning and Assert print only when their condition is false.
 */
using UnityEngine;

public static class CONST {

	//----------------------------------------------------
	// レイヤー
	public const int LAYER_DEFAULT = 0;
	public const int LAYER_MENU = 8;
	public const int LAYER_FIELD = 9;
	public const int LAYER_INPUT_NAME = 10;
	
	
	
	public const int VERSION = 0;	//■バージョン
	public const int MINOR_VERSION = 0;	//■バージョン
	
	// デバッグフラグ
	public static bool DEBUG = true;
	public static bool LOG = true;
	public static bool COLLISION = true;	//コリジョン出力を行うかどうかのフラグ
	
	/// <summary>
	/// Joins each argument's ToString with a trailing space, so ("hp", 5) gives "hp 5 ". A null
	/// element throws a NullReferenceException.
	/// </summary>
	public static string ToStringArray(params object[] a) {
		string str = string.Empty;
		foreach (object s in a) {
			str += s.ToString()+" ";
		}
		return str;
	}
	public static void Log(string a) {
		if (LOG) {
			Debug.Log(a);
		}
	}
	public static void Log(params object[] a) {
		if (LOG) {
			Debug.Log(ToStringArray(a));
		}
	}

	
	
	/// <summary>
	/// Warning goes through Log, so it is silenced when LOG is off. Assert calls Debug.LogError
	/// directly and prints whatever LOG is.
	/// </summary>
	public static void Warning( bool b , params object[] a ) {
		if (!b) {
			Log("-------------------- Warning ----------------------\n"+ToStringArray(a));
		}
	}
	public static void Assert( bool b , params object[] a ) {
		if (!b) {
			Debug.LogError("******************** Assert **********************\n"+ToStringArray(a));
		}
	}

}
