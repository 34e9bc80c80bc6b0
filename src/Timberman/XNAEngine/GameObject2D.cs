/*
 * Forms a tree in which each node keeps its own position, scale, rotation and color, and derives
 * world values by walking up through its parent. Update runs the node's PathAnimation before its
 * children, and Draw visits children in ascending Z; both skip children with CanDraw false, which
 * also skips their subtrees. Initialize and LoadContent pass down to every child, so subclasses
 * override them and call the base.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Timberman.XNAEngine.Animations;

namespace Timberman.XNAEngine
{
    /// <summary>
    /// Node of a scene's object tree. Positions are local to the parent; a hidden object is not
    /// updated, drawn or touched, and neither are its children.
    /// </summary>
    public class GameObject2D
    {
        /// <summary>
        /// Children are only added here; AddChild also sets each child's _parent.
        /// </summary>
        private readonly List<GameObject2D> _children = new List<GameObject2D>();
        private GameObject2D _parent;

        public IEnumerable<GameObject2D> Children => _children;

        public string Tag { get; set; }

        public int ID { get; set; }

        /// <summary>
        /// Draw order among siblings, low first.
        /// </summary>
        public int Z { get; set; }

        public bool CanDraw { get; set; } = true;

        public Vector2 LocalPosition { get; private set; }

        public Vector2 LocalScale { get; set; } = Vector2.One;

        /// <summary>
        /// Rotation in degrees around PivotPoint.
        /// </summary>
        public float LocalRotation { get; private set; }

        /// <summary>
        /// Origin of rotation and scale, in the object's own pixels.
        /// </summary>
        public Vector2 PivotPoint { get; set; }

        /// <summary>
        /// Driven from Update before the children; it writes this node's local position, scale and
        /// rotation.
        /// </summary>
        public PathAnimation PathAnimation { get; set; }

        public Color Color { get; set; } = Color.White;

        /// <summary>
        /// When set, each child's DrawColor is its Color multiplied by this node's DrawColor, and
        /// this carries on down as long as each level enables it.
        /// </summary>
        public bool ApplyColorToChildren { get; set; }

        public bool DrawInFrontOf3D { get; set; }

        /// <summary>
        /// Recursive: the parent's world position plus this local offset scaled by the parent's
        /// world scale. A child at (10, 0) under a parent at (100, 50) with scale 2 sits at (120,
        /// 50). Rotation is not inherited.
        /// </summary>
        public Vector2 WorldPosition => _parent == null ? LocalPosition : _parent.WorldPosition + LocalPosition * _parent.WorldScale;

        public Vector2 WorldScale => _parent == null ? LocalScale : _parent.WorldScale * LocalScale;

        /// <summary>
        /// Component-wise multiply of RGBA values in 0 to 1: a white child under a half-alpha
        /// parent gets half alpha.
        /// </summary>
        protected Color DrawColor => _parent != null && _parent.ApplyColorToChildren ? new Color(Color.ToVector4() * _parent.DrawColor.ToVector4()) : Color;

        public void AddChild(GameObject2D child)
        {
            // Sets the link used by WorldPosition, WorldScale and DrawColor.
            child._parent = this;
            _children.Add(child);
        }

        public void Translate(float x, float y)
        {
            LocalPosition = new Vector2(x, y);
        }

        public void Translate(Vector2 position)
        {
            LocalPosition = position;
        }

        public void Scale(float scale)
        {
            LocalScale = new Vector2(scale);
        }

        public void Rotate(float degrees)
        {
            LocalRotation = degrees;
        }

        public virtual void Initialize()
        {
            foreach (var child in _children)
                child.Initialize();
        }

        public virtual void LoadContent(ContentManager contentManager, bool isLocal)
        {
            foreach (var child in _children)
                child.LoadContent(contentManager, isLocal);
        }

        public virtual void Update(RenderContext renderContext)
        {
            PathAnimation?.Update(this, renderContext);
            // Iterates a copy so a child's update can add children without breaking enumeration.
            foreach (var child in _children.ToList())
            {
                if (child.CanDraw)
                    child.Update(renderContext);
            }
        }

        public virtual void Draw(RenderContext renderContext)
        {
            // OrderBy is a stable sort, so siblings with equal Z draw in the order they were
            // added.
            foreach (var child in _children.OrderBy(f => f.Z))
            {
                if (child.CanDraw)
                    child.Draw(renderContext);
            }
        }
    }
}
