namespace Main
{
    public enum State
    {
        All,
        Deck,
        Credits,
    }
}
