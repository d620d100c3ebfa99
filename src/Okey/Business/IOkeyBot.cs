namespace Okey.Business
{
    using System.Collections.Generic;

    /// <summary>
    /// Okey botlarının yazılacağı interface.
    /// </summary>
    public interface IOkeyBot
    {
        /// <summary>
        /// Returns the chosen arrangement, or null when there is none.
        /// </summary>
        Hand Play(Tile joker, List<Tile> tiles, bool player);
    }
}
