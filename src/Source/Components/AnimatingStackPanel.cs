/*
 * Stacks its children vertically. Measuring gives each child unlimited space, sums their heights
 * and keeps the widest width. Arranging places each child at a running vertical offset through the
 * base class's SetElementLocation.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Meltazo
{
    public class AnimatingStackPanel : AnimatingPanelBase
    {
        #region private data members
        private Boolean _firstArrange = true;
        #endregion private data members

        /// <summary>
        /// Returns the summed stack size only when either available dimension is unbounded and
        /// otherwise claims all the available space; for example, children of 100x20 and 80x30 give
        /// 100x50 under infinite space.
        /// </summary>
        protected override Size MeasureOverride(Size availableSize)
        {
            Size stackSize = new Size(0, 0);
            Size infinity = new Size(Double.PositiveInfinity, Double.PositiveInfinity);

            foreach (UIElement child in this.Children)
            {
                child.Measure(infinity);
                stackSize.Height += child.DesiredSize.Height;
                stackSize.Width = Math.Max(stackSize.Width, child.DesiredSize.Width);
            }

            if (Double.IsInfinity(availableSize.Height) || Double.IsInfinity(availableSize.Width))
                return stackSize;
            else
                return availableSize;
        } // MeasureOverride

        protected override Size ArrangeOverride(Size finalSize)
        {
            Double offset = 0.0;
            foreach (UIElement child in this.Children)
            {
                // Every slot spans the panel's measured width rather than the child's own width.
                SetElementLocation(child, new Rect(
                    0.0,
                    offset,
                    this.DesiredSize.Width,
                    child.DesiredSize.Height
                    )
                );
                offset += child.DesiredSize.Height;
            }

            // Only the first arrange that has children requests one further measure pass.
            if (_firstArrange && Children.Count > 0)
            {
                _firstArrange = false;
                this.InvalidateMeasure();
            }

            return finalSize;
        } // ArrangeOverride

    } // class AnimatingStackPanel
} // namespace Meltazo
