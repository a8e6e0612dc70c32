// Stands in for the engine's player and for the game's native core. It sets up the engine
// stand-in (a 360x640 screen, the language, player or editor), adds Boot to a new GameObject as the
// engine loads the first scene and runs frames; between frames it makes the native core's
// requests, read from a script (the file given, else standard input), one a line:
//   open <port> <type>             open a menu port of a type (MenuPortItemTable)
//   credits <port>                 open the credits port
//   item <port> <id> <sub> <n>     set an item value: an int
//   text <port> <id> <sub> <text>  set an item value: a string (the rest of the line)
//   data <port> <v>...             queue a data block: integers are one short, numbers with a
//                                  point a float (two shorts)
//   code <port> <code> <value>     send a code with its value
//   show / hide / close <port>
//   chara <n> <x> <y> <z>          place battle character n
//   down <x> <y> / move <x> <y> / up   touch at a screen point (pixels, from the bottom left)
//   escape                         press Escape
//   type <text>                    type text on the keyboard
//   flag <n>                       set Global.Flag (0x for hex), e.g. the pad's FLAG_TOUCH_* bits
//   bgm <n> / se <n> / stopse <n>  play music (0x1000 + n: once), play or stop a sound effect
//   volume <bgm step> <se step>    set the volumes (steps 0..4)
//   present <title>|<message>|<code>  add a present code; inputcode <code>: the entered code
//   pause on / pause off           send the app to the background and back
//   frames <n>                     run n frames (30 a second); after each, the pad's bits when any
//                                  is set
//   print                          the open ports: their visible texts, their buttons and states,
//                                  with their screen points
// Lines starting with # are comments. It prints every message the game sends to the native core.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class Program
{
	static List<short> s_ports = new List<short>();

	public static int Main(string[] args)
	{
		string script = null;
		SystemLanguage[] languages = { SystemLanguage.Japanese, SystemLanguage.English, SystemLanguage.Korean, SystemLanguage.ChineseTraditional, SystemLanguage.ChineseSimplified };
		for (int i = 0; i < args.Length; i++) {
			switch (args[i]) {
			case "--lang": EngineHost.Language = languages[int.Parse(args[++i])]; break;
			case "--editor": EngineHost.IsEditor = true; break;
			case "--data": EngineHost.PersistentFolder = args[++i]; break;
			case "--card": ExpansionDownloader.s_cardFolder = args[++i]; break;
			case "--source": ExpansionDownloader.s_sourcePath = args[++i]; break;
			default: script = args[i]; break;
			}
		}
		MenuPortSystem.s_toNative = (port, data) => Console.WriteLine("to native: port " + port + ": " + string.Join(" ", data));

		new GameObject("Boot").AddComponent<Boot>();
		EngineHost.RunFrame();
		TextReader reader = script != null ? new StreamReader(script) : Console.In;
		for (string line; !EngineHost.QuitRequested && (line = reader.ReadLine()) != null; ) {
			line = line.Trim();
			if (line.Length > 0 && line[0] != '#') {
				Console.WriteLine("> " + line);
				Request(line.Split(' ', StringSplitOptions.RemoveEmptyEntries), line);
			}
		}
		return 0;
	}

	static short S(string s) { return short.Parse(s); }
	static int I(string s) { return s.StartsWith("0x") ? Convert.ToInt32(s, 16) : int.Parse(s); }

	static void Send(params short[] message) { MenuPortSystem.Receive(message); }

	static void Request(string[] w, string line)
	{
		switch (w[0]) {
		case "open":
			Send(MenuPortSystem.OPEN, S(w[1]), S(w[2]));
			s_ports.Add(S(w[1]));
			break;
		case "credits":
			Send(MenuPortSystem.OPEN_STAFFROLL, S(w[1]));
			s_ports.Add(S(w[1]));
			break;
		case "item":
			int n = int.Parse(w[4]);
			Send(MenuPortSystem.ITEM_INT, S(w[1]), S(w[2]), S(w[3]), (short)n, (short)(n >> 16));
			break;
		case "text":
			List<short> text = new List<short> { MenuPortSystem.ITEM_STRING, S(w[1]), S(w[2]), S(w[3]) };
			foreach (char c in line.Split(' ', 5, StringSplitOptions.RemoveEmptyEntries)[4]) {
				text.Add((short)c);
			}
			Send(text.ToArray());
			break;
		case "data":
			List<short> data = new List<short> { MenuPortSystem.DATA, S(w[1]) };
			for (int i = 2; i < w.Length; i++) {
				if (w[i].Contains(".")) {
					int bits = BitConverter.SingleToInt32Bits(float.Parse(w[i], System.Globalization.CultureInfo.InvariantCulture));
					data.Add((short)bits);
					data.Add((short)(bits >> 16));
				}
				else {
					data.Add(S(w[i]));
				}
			}
			Send(data.ToArray());
			break;
		case "code": Send(MenuPortSystem.CODE, S(w[1]), S(w[2]), S(w[3])); break;
		case "show": Send(MenuPortSystem.SHOW, S(w[1])); break;
		case "hide": Send(MenuPortSystem.HIDE, S(w[1])); break;
		case "close":
			Send(MenuPortSystem.CLOSE, S(w[1]));
			s_ports.Remove(S(w[1]));
			break;
		case "chara": NativeManager.SetCharaPosition(int.Parse(w[1]), new Vector3(float.Parse(w[2]), float.Parse(w[3]), float.Parse(w[4]))); break;
		case "down": EngineHost.TouchDown(float.Parse(w[1]), float.Parse(w[2])); break;
		case "move": EngineHost.TouchMove(float.Parse(w[1]), float.Parse(w[2])); break;
		case "up": EngineHost.TouchUp(); break;
		case "escape": EngineHost.PressKey(KeyCode.Escape); break;
		case "type": EngineHost.TypeText(line.Substring(5)); break;
		case "flag": Global.Flag = I(w[1]); break;
		case "bgm": Sound.PlayBGM(I(w[1])); break;
		case "se": Sound.PlaySE(I(w[1])); break;
		case "stopse": Sound.StopSE(I(w[1])); break;
		case "volume":
			Sound.SetVolumeBGM(I(w[1]));
			Sound.SetVolumeSE(I(w[2]));
			break;
		case "present":
			string[] p = line.Substring(8).Split('|');
			NetConnection.s_presentcodeList = new List<NetConnection.PRESENT_CODE>(NetConnection.s_presentcodeList) {
				new NetConnection.PRESENT_CODE { m_title = p[0], m_msg = p[1], m_code = p[2] } }.ToArray();
			break;
		case "inputcode": NetConnection.s_inputCode = line.Substring(10); break;
		case "pause": EngineHost.Pause(w[1] == "on"); break;
		case "frames":
			for (int i = int.Parse(w[1]); i > 0 && !EngineHost.QuitRequested; i--) {
				// A frame takes its time, as on the device (the sound library's clock is real time).
				long end = Environment.TickCount64 + (long)(EngineHost.FrameTime * 1000);
				EngineHost.RunFrame();
				System.Threading.Thread.Sleep((int)Math.Max(0, end - Environment.TickCount64));
				if (TouchPad.m_press != 0 || TouchPad.m_toggle != 0 || TouchPad.m_upToggle != 0 || TouchPad.m_bToggleESC) {
					Console.WriteLine("pad: press 0x" + TouchPad.m_press.ToString("x") + " toggle 0x" + TouchPad.m_toggle.ToString("x")
						+ " up 0x" + TouchPad.m_upToggle.ToString("x") + (TouchPad.m_bToggleESC ? " escape" : ""));
				}
			}
			break;
		case "print":
			HashSet<TextMesh> texts = new HashSet<TextMesh>();
			foreach (short port in s_ports) {
				Print(port, texts);
			}
			// What else the screen shows: the download screen's messages.
			foreach (TextMesh t in UnityEngine.Object.FindObjectsOfType(typeof(TextMesh))) {
				PrintText(t, texts, "screen ");
			}
			break;
		default:
			Console.WriteLine("unknown request: " + line);
			break;
		}
	}

	static void PrintText(TextMesh t, HashSet<TextMesh> texts, string prefix)
	{
		if (texts.Add(t) && t.renderer.enabled && t.text != "") {
			Vector3 p = TouchPad.m_camera.WorldToScreenPoint(t.transform.position);
			Console.WriteLine(prefix + "text \"" + t.text + "\" at " + (int)p.x + " " + (int)p.y);
		}
	}

	static void Print(short port, HashSet<TextMesh> texts)
	{
		MenuPortItem item = MenuPortSystem.GetPort(port) as MenuPortItem;
		Console.WriteLine("port " + port + (item == null ? "" : ":"));
		if (item == null) {
			return;
		}
		foreach (MenuParts parts in item.m_partsList) {
			foreach (TextMesh t in parts.GetComponentsInChildren<TextMesh>()) {
				PrintText(t, texts, "  ");
			}
		}
		foreach (MenuParts b in item.m_buttonList) {
			if (b.gameObject.activeInHierarchy && b.collider != null) {
				Vector3 p = TouchPad.m_camera.WorldToScreenPoint(b.collider.bounds.center);
				Console.WriteLine("  button " + b.m_buttonId + " pad " + b.m_gamepad + (b.m_button.m_bEnable ? " enabled" : " disabled") + " at " + (int)p.x + " " + (int)p.y);
			}
		}
	}
}
