/// <summary>
/// Two sides; a TradeController's side chooses which texture rows it shows.
/// </summary>
public enum Side {
    LEFT, RIGHT
}
