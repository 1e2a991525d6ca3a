namespace TorriVik
{
    public static class EnumConstant
    {
        /// <summary>
        /// The games this code base serves. RUMMY000 is 0, so a game left unset is the rummy game.
        /// </summary>
        public enum LudoGames
        {
            RUMMY000 = 0
        }
    }
}
