using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace Meltazo
{
    /// <summary>
    /// A panel whose children glide to their new places: a derived panel arranges each child through
    /// SetElementLocation, which animates the move from where the child was.
    /// </summary>
    public abstract class AnimatingPanelBase : Panel
    {
        private static readonly Duration MoveDuration = new Duration(TimeSpan.FromMilliseconds(250));
        private readonly Dictionary<UIElement, Point> Locations = new Dictionary<UIElement, Point>();

        protected void SetElementLocation(UIElement AElement, Rect ALocation)
        {
            AElement.Arrange(ALocation);

            Point Old;
            bool Moved = Locations.TryGetValue(AElement, out Old) && Old != ALocation.Location;
            Locations[AElement] = ALocation.Location;
            if (!Moved) return;

            TranslateTransform Move = new TranslateTransform();
            AElement.RenderTransform = Move;
            Move.BeginAnimation(TranslateTransform.XProperty, new DoubleAnimation(Old.X - ALocation.X, 0, MoveDuration));
            Move.BeginAnimation(TranslateTransform.YProperty, new DoubleAnimation(Old.Y - ALocation.Y, 0, MoveDuration));
        }
    }
}
