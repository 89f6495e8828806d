/// <summary>
/// Enumerates block animation kinds; NONE is first, so it is the default value.
/// </summary>
public enum Animation {
    NONE, BLOCK_TO_PLACEHOLDER, BLOCK_TO_BEGIN_TRADE, BLOCK_TO_OTHER_SIDE, BLOCK_TO_GROUND, BLOCK_TO_DARKSIDE
}
