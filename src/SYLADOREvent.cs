/// <summary>
/// Event data of the game's events; every raise passes null.
/// </summary>
public class SYLADOREvent {
}
