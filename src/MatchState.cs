/// <summary>
/// Bit flags: HasSymbol is 1, HasMatch 2, and HasSymbolAndMatch their union, 3.
/// </summary>
enum MatchState
{
    HasSymbol = 1,
    HasMatch = 1 << 1,
    HasSymbolAndMatch = HasSymbol | HasMatch
}
