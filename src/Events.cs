/*
 * The game's events; Messenger broadcasts them and the tests record their order.
 */
namespace GGJ2021
{
    public enum Events
    {
        OnGameWin,
        OnGameLose,
        OnHideStart,
        OnHideEnd,
        OnHideEndByForce
    }
}
