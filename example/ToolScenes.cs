// Build scenes added by later work; registered by Host.Start in build order.
public static class ToolScenes {
	public static void Register() {}
}
