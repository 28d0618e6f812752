namespace VelviNia.PuzzleGame.PiggyBank
{
    /// <summary>
    /// The piggy bank's states.
    /// </summary>
    public class PiggyBankManager
    {
        public enum PiggyBankState
        {
            Locked,
            Filling,
            Full,
            Unlocked
        }
    }
}
