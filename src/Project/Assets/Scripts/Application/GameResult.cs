namespace App
{
    public class GameResult
    {
        public bool won;
    }
}
