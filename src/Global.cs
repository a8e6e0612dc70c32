/*
 * Holds game-wide bit flags that are combined in the single Flag field, and a table of camera
 * setups. InitCamera applies the setup picked by index.
 */
using UnityEngine;


public static class Global {

	public const int FLAG_FADE = 1;
	public const int FLAG_SCREEN_EFFECT = 2;
	public const int FLAG_PLAYER_LOCK = 0x4;
	public const int FLAG_TOUCH_DIR = 0x8;	//タッチによる移動
	public const int FLAG_TOUCH_ROT = 0x10;	//タッチによる回転
	public const int FLAG_TOUCH_MAP = 0x20;	//マップ上の移動
	public const int FLAG_GUI_LOCK = 0x40;
	public const int FLAG_PAUSE = 0x10000;	//ゲーム停止中
	public const int FLAG_CLEANER = 0x20000;	//メモリ開放中
	
	/// <summary>
	/// Indexes of CameraInitParams: town is the first entry, battle the second.
	/// </summary>
	public const int INIT_CAMRA_TOWN = 0;
	public const int INIT_CAMRA_BATTLE = 1;
	
	/// <summary>
	/// The game starts with only the pause bit set. Bits are tested and changed by masking, for
	/// example Flag &amp; FLAG_PAUSE.
	/// </summary>
	public static int Flag = FLAG_PAUSE;
	
	
	public static SceneCamera.InitParam[] CameraInitParams = new []{
		new SceneCamera.InitParam( 9.5f , -47.0f, 0, 0, 39.55f , 5.0f , 100.0f , 0.0625f , true ),
		new SceneCamera.InitParam( 48.0f , 0.0f , 0, 0, 39.55f , 0.25f , 500.0f , 0.0625f , false , 0.275f , 0.42f , 0.04f , true ),
	};
	
	/// <summary>
	/// The table has two entries, so mode must be INIT_CAMRA_TOWN or INIT_CAMRA_BATTLE. Any other
	/// value throws IndexOutOfRangeException.
	/// </summary>
	public static void InitCamera( int mode ) {
		CameraInitParams[mode].Apply();
	}


}
