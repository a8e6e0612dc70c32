using UnityEngine;
using System.Collections;

/// <summary>
/// 毎フレームの処理: the task stack always; the menu ports, the 3D camera, the field's tile
/// patterns and the sound only once the game runs (Global.FLAG_PAUSE cleared). The app's pause
/// and quit suspend, resume and release the sound.
/// </summary>
public class MainLoop : MonoBehaviour
{
	public static Camera m_camera;
	public TaskStack m_task = new TaskStack();

	void Awake()
	{
		m_task.Init(MainTask());
	}

	IEnumerator MainTask()
	{
		while (true) {
			yield return 0;
		}
	}

	void Update()
	{
		m_task.Execute();
		if ((Global.Flag & Global.FLAG_PAUSE) != 0) {
			return;
		}
		MenuPortSystem.Update();
		SceneCamera.Update();
		Field.UpdatePattern();
		Sound.SystemUpdate();
	}

	void OnApplicationPause(bool pause)
	{
		Sound.SystemPause(pause);
	}

	void OnApplicationQuit()
	{
		Sound.SystemQuit();
	}
}
