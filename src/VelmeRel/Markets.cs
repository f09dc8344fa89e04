namespace VelmeRel
{
    /// <summary>
    /// Where the subscription is bought: the app store or the phone operator.
    /// </summary>
    public enum Markets
    {
        Bazaar,
        Irancell
    }
}
