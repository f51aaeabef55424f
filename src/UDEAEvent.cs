/// <summary>
/// The delegates take UDEAEvent; deriving from SYLADOREvent lets handlers written for either
/// type subscribe to the same events.
/// </summary>
public class UDEAEvent : SYLADOREvent {
}
