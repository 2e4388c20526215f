namespace EditCard
{
    public enum State
    {
        Top,
        Confirmation,
    }
}
