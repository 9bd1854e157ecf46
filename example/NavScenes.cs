// Build scenes added by later work; registered by Host.Start in build order.
public static class NavScenes {
	public static void Register() {}
}
