// PLACEHOLDER: signatures only, to be written.
public static class MenuPortSystem
{
	public static void Send(short port, short[] data) { }
	public static void Update() { }
}
