/*
 * Reads a frame sequence from an XML element's attributes and, from the frame time passed to each
 * Update, advances an index into FramesOrder. GetFrame maps the current entry to a source
 * rectangle, splitting the sheet into FramesInRow columns and as many rows as Frames needs.
 * PlayAnimation restarts from the first entry and StopAnimation freezes the current one. A run
 * that does not loop stops on its last entry and raises Completed once.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Timberman.XNAEngine.Animations
{
    /// <summary>
    /// Plays frames cut from a sheet of FramesInRow columns in FramesOrder, one each FrameInterval
    /// ms; a run that does not loop raises Completed after its last frame.
    /// </summary>
    public class FrameAnimation
    {
        private readonly int _frames;
        private readonly int _framesInRow;
        private readonly int[] _order;
        private readonly float _interval;
        private readonly bool _isLooping;
        private int _index;
        private float _elapsed;
        private bool _isPlaying;

        public FrameAnimation(XElement data)
        {
            _frames = (int)data.Attribute("Frames");
            _framesInRow = (int)data.Attribute("FramesInRow");
            // FramesOrder is a comma list of frame numbers counted row by row from the top left,
            // such as 0,1,2,1; entries may repeat.
            _order = ((string)data.Attribute("FramesOrder")).Split(',').Select(int.Parse).ToArray();
            _interval = (float)data.Attribute("FrameInterval");
            _isLooping = (bool)data.Attribute("IsLooping");
            // AutoPlay only sets the initial playing state; the index and elapsed time start at
            // zero either way.
            _isPlaying = (bool)data.Attribute("AutoPlay");
        }

        public event Action Completed;

        public void PlayAnimation()
        {
            _index = 0;
            _elapsed = 0;
            _isPlaying = true;
        }

        public void StopAnimation()
        {
            _isPlaying = false;
        }

        public Rectangle GetFrame(Texture2D sheet)
        {
            // Rows are rounded up so a partly filled last row counts: 7 frames in rows of 3 make 3
            // rows.
            var rows = (_frames + _framesInRow - 1) / _framesInRow;
            var width = sheet.Width / _framesInRow;
            var height = sheet.Height / rows;
            var frame = _order[_index];
            // Frame 4 with 3 per row on a 300 x 200 sheet of 2 rows sits at column 1, row 1,
            // giving Rectangle(100, 100, 100, 100).
            return new Rectangle(frame % _framesInRow * width, frame / _framesInRow * height, width, height);
        }

        public void Update(RenderContext renderContext)
        {
            if (!_isPlaying)
                return;
            _elapsed += (float)renderContext.GameTime.ElapsedGameTime.TotalMilliseconds;
            // A loop rather than a single step, so a long frame can advance several entries and
            // the remainder carries over: with a 50 ms interval and 120 ms elapsed, it takes two
            // steps and keeps 20 ms. Rechecking _isPlaying stops a finished run from consuming
            // more time.
            while (_isPlaying && _elapsed >= _interval)
            {
                _elapsed -= _interval;
                if (_index < _order.Length - 1)
                {
                    _index++;
                }
                else if (_isLooping)
                {
                    _index = 0;
                }
                else
                {
                    // The index stays on the last entry, so GetFrame keeps showing it after
                    // completion.
                    _isPlaying = false;
                    Completed?.Invoke();
                }
            }
        }
    }
}
