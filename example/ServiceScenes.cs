// Build scenes added by later work; registered by Host.Start in build order.
public static class ServiceScenes {
	public static void Register() {}
}
