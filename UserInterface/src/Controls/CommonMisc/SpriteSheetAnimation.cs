/*
 * Plays a sprite sheet of cols by rows equal cells. A one-cell canvas is filled with the sheet's
 * bitmap, shifted so the current cell shows. The constructor measures a cell from the bitmap's
 * size and shows frame 0. Play starts a looping delay tween that lasts one pass over all frames.
 * Each update maps elapsed time to a frame counted from where play started. In yoyo mode the
 * direction flips on each loop. Leaving the stage stops playback.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Geom;
using UserInterface.Components;
using UserInterface.Utilities;
using Ixtarex.Aspects;
using static Ixtarex.Engine.UI.Animation.Tween;


namespace UserInterface.Controls.CommonMisc
{
    public class SpriteSheetAnimation : Sprite
    {
        /// <summary>
        /// Values outside 0 to the frame count minus 1 are ignored.
        /// </summary>
        public int CurrentFrame
        {
            set
            {
                if (value >= 0 && value < _maxFrame)
                {
                    _currentFrame = value;
                    DrawFrame(_currentFrame);
                }
            }
        }

        DelayTween tween;
        BitmapBase _bitmap;
        Sprite mc_canvas;
        float cellWidth;
        float cellHeight;
        int _currentFrame;
        int _startFrame;
        int _rows;
        int _cols;
        int _maxFrame;
        int _timeInterval;
        int _factor;
        bool _useYoyo;

        public SpriteSheetAnimation(string sheetPath, int cols, int rows, int timeInterval = 30, bool useYoyo = false)
        {
            _factor = 1;
            RemovedFromStage += RemovedFromStageHandler;

            _rows = rows;
            _cols = cols;
            // For example, 4 columns and 2 rows give 8 frames, numbered 0 to 7 row by row.
            _maxFrame = rows * cols;
            _timeInterval = timeInterval;

            _bitmap = new BitmapBase(sheetPath);
            AddChild(_bitmap);

            // A 512 by 256 sheet with 4 columns and 2 rows gives 128 by 128 cells.
            cellWidth = _bitmap.Width / cols;
            cellHeight = _bitmap.Height / rows;
            mc_canvas = new Sprite();
            AddChild(mc_canvas);
            mc_canvas.Graphics.Clear();
            // The canvas outline is one cell, drawn with alpha 0 lines from the origin, so the
            // bitmap fill only shows inside it.
            mc_canvas.Graphics.LineStyle(0, 0xFFFFFF, 0);
            mc_canvas.Graphics.LineTo(cellWidth, 0);
            mc_canvas.Graphics.LineTo(cellWidth, cellHeight);
            mc_canvas.Graphics.LineTo(0, cellHeight);
            mc_canvas.Graphics.LineTo(0, 0);

            mc_canvas.Graphics.BeginBitmapFill(_bitmap.BitmapData);


            GoToAndStop(0);

            _useYoyo = useYoyo;
        }

        void RemovedFromStageHandler(object sender, EventArgs e)
        {
            Stop();
        }

        public void GoToAndStop(int frame)
        {
            // A frame at or past the frame count goes back to 0.
            if (frame >= _maxFrame)
                frame = 0;

            Stop();
            _currentFrame = frame;

            DrawFrame(_currentFrame);
        }

        public void GoToAndPlay(int frame)
        {
            if (frame >= _maxFrame)
                frame = 0;

            _currentFrame = frame;
            Play();
        }

        public void Play()
        {

            Stop();
            // Play counts from the frame that is current when it starts.
            _startFrame = _currentFrame;
            // One loop covers every frame once: 8 frames at an interval of 30 give a length of
            // 240.
            tween = TweenFactory.GetTweenDela(0, _maxFrame * _timeInterval, OnUpdate, null);
            tween.IsLoop = true;
            tween.Play();
        }

        void OnUpdate(DelayTween tween, object param)
        {
            if (tween == null)
                return;
            // After the first loop, a PlayedTimesCount of 1 gives -1 (backward) and 2 gives 1
            // (forward).
            if (_useYoyo && tween.PlayedTimesCount > 0)
                _factor = tween.PlayedTimesCount % 2 == 0 ? 1 : -1;

            // With start 2, position 95 and interval 30, this gives 2 + 1 × 3 = 5. With factor -1
            // the same gives -1, which wraps to the last frame.
            int frame = _startFrame + _factor * ((int)(tween.Position / _timeInterval));
            if (frame >= _maxFrame)
                frame = 0;
            else if (frame < 0)
                frame = _maxFrame - 1;
            // Redraws only on a change of frame; DrawFrame stores the new frame as current.
            if (_currentFrame != frame)
            {
                DrawFrame(frame);
            }
        }

        public void Stop()
        {
            // Does nothing before the first Play.
            if (tween != null)
            {
                tween.Stop();
                tween.IsLoop = false;
                TweenFactory.Remove(tween);
            }
        }

        void DrawFrame(int frame)
        {
            _currentFrame = frame;
            var m = new Matrix();
            // Frame 5 with 4 columns is column 1, row 1, so the sheet shifts left by one cell
            // width and up by one cell height.
            m.Translate(-cellWidth * (frame % _cols), -cellHeight * Convert.ToInt32(frame / _cols));
            mc_canvas.Graphics.BeginBitmapFill(_bitmap.BitmapData, m);
        }
        public void Center()
        {
            Matrix m = new Matrix();
            // Shifts the sheet bitmap by half a cell; the canvas is not moved.
            m.Translate(-cellWidth / 2, -cellHeight / 2);
            _bitmap.Matrix = m;
        }
    }
}
