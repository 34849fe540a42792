/*
 * Keeps a string array and a selected index and draws them on a Canvas as a grid of boxes:
 * row-major when bHorz is true, column-major otherwise, with the selected cell green and the rest
 * white.
 */
using UnityEngine;
using Talribex.Geometry;
namespace Talribex.Editor
{
    public class EditorList
    {
        public int curSelect = 0;
        private string[] vStr = null;
        bool bHorz;

        Point offset = new Point(0, 30);
        int H_W_COUNT = 10;
        int W_SIZE = 120;
        int H_SIZE = 25;

        /// <summary>
        /// The constructor overwrites every layout default set in the field initialisers.
        /// </summary>
        public EditorList(Point _pos, int hwCount, int wSize, int hSize, bool _bHorz)
        {
            offset = _pos;
            H_W_COUNT = hwCount;
            W_SIZE = wSize;
            H_SIZE = hSize;
            bHorz = _bHorz;
        }

        public void setString(string[] _vStr)
        {
            vStr = _vStr;
        }

        /// <summary>
        /// setString must be called first, because vStr is null until then and reading its Length
        /// would throw.
        /// </summary>
        public void draw(Canvas canvas)
        {
            draw(canvas, vStr.Length);
        }

        /// <summary>
        /// Each of the extCount cells indexes vStr, so an extCount above vStr.Length throws
        /// IndexOutOfRangeException. H_W_COUNT is cells per row or per column and must be non-zero
        /// for the division and modulo.
        /// </summary>
        public void draw(Canvas canvas, int extCount)
        {
            for (int i = 0; i < extCount; i++)
            {
                Point pos = new Point();
                if (bHorz)
                {
                    pos.x = i % H_W_COUNT * W_SIZE;
                    pos.y = i / H_W_COUNT * H_SIZE;
                }
                else
                {
                    pos.x = i / H_W_COUNT * W_SIZE;
                    pos.y = i % H_W_COUNT * H_SIZE;
                }
                pos.shift(offset);
                pos.shift(W_SIZE / 2, 0);

                if(curSelect == i)
                {
                    canvas.box(pos, W_SIZE, H_SIZE, vStr[i], Color.green);
                }                
                else
                {
                    canvas.box(pos, W_SIZE, H_SIZE, vStr[i], Color.white);
                }            
                
            }
        }
    }
}
