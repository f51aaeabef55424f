/// <summary>
/// Holder of the one game-key store; SYLADOR.GameKeys is the same store under its other name.
/// </summary>
public static class UDEA {
	public static CMLGameKeys GameKeys { get; set; }
}
