/*
 * A sprite whose texture is chosen from the id and side; it keeps the side for later reads.
 */
namespace Timberman.Models.Objects
{
    using Timberman.XNAEngine;

    public class Tree : GameSprite
    {
        public Tree(int id, TreeSide side) : base($"Textures/Trees/{id}{side}") {
            Side = side;
            ID = id;
        }

        public TreeSide Side { get; private set; }
    }
}
