/*
 * Declares the game phase values and the tree side values, which include none.
 */
namespace Timberman.Models.Objects
{
    public enum GameMode
    {
        Start,
        Playing,
        GameOver
    }

    public enum TreeSide { left, right, none }
}
