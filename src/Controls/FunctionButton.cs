/*
 * A 32×32 button that shows a power menu when clicked. Three images stacked in one Grid act as the
 * normal, hover and pressed states, and the mouse handlers switch between them by giving exactly
 * one of them opacity 1. The menu items are added on the first Loaded event, so a ContextMenu must
 * already be assigned by then and before any click.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using AnimeStartMenu.Classes;

namespace AnimeStartMenu.Controls
{
    public class FunctionButton : Button
    {
        public Image NormalImage  = new Image()     {Opacity = 1};
        public Image HoverImage   = new Image()     {Opacity = 0};
        public Image PressedImage = new Image()     {Opacity = 0};
        /// <summary>
        /// Added last to the Grid, so it is drawn above the three state images.
        /// </summary>
        public Image DefaultImage = new Image() {Source = new BitmapImage(new Uri("/AnimeStartMenu;component/Assets/Images/shut-down.png", UriKind.Relative))};

        public FunctionButton()
        {
            InitializeEvent();
            InitializeElements();
        }

        private void InitializeElements()
        {
            Height  = 32;
            Width = 32;
            Content = new Grid
            {
                Children =
                {
                    NormalImage,HoverImage,PressedImage,DefaultImage
                }
            };
        }
        private void InitializeEvent()
        {
            Loaded         += OnLoaded;
            // A click opens the menu instead of running a command; this line needs ContextMenu to
            // be non-null.
            Click          += (sender, args) => ContextMenu.IsOpen = true;
            MouseEnter     += OnMouseEnter;
            MouseLeave     += OnMouseLeave;
            // Preview events are used because Button handles the ordinary left-button events
            // itself while it processes a click.
            PreviewMouseLeftButtonDown += OnMouseLeftButtonDown;
            PreviewMouseLeftButtonUp += OnMouseLeftButtonUp;
        }

        private void OnMouseLeftButtonUp(object sender, MouseButtonEventArgs mouseButtonEventArgs)
        {
            // Releasing the button brings back the normal image even while the pointer is still
            // over it; the hover image returns only on the next MouseEnter.
            NormalImage.Opacity = 1;
            HoverImage.Opacity  = 0;
            PressedImage.Opacity   = 0;
        }

        private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs mouseButtonEventArgs)
        {
            NormalImage.Opacity = 0;
            HoverImage.Opacity  = 0;
            PressedImage.Opacity   = 1;
        }

        private void OnMouseLeave(object sender, MouseEventArgs mouseEventArgs)
        {
            NormalImage.Opacity = 1;
            HoverImage.Opacity  = 0;
            PressedImage.Opacity = 0;
        }

        private void OnMouseEnter(object sender, MouseEventArgs mouseEventArgs)
        {
            NormalImage.Opacity = 0;
            HoverImage.Opacity  = 1;
            PressedImage.Opacity   = 0;
        }
        private void OnLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            // Runs once, because the handler removes itself right after, so the items aren't added
            // again if the button is loaded a second time, for example after it moves in the
            // visual tree.
            InitializeContextMenu();
            // ReSharper disable once DelegateSubtraction
            Loaded -= OnLoaded;
        }

        private void InitializeContextMenu()
        {
            var reboot = new MenuItem {Header = "重启"};
            var shutDown = new MenuItem { Header = "关机" };
            var suspend = new MenuItem { Header = "待机" };
            var hibernate = new MenuItem { Header = "休眠" };
            var logoff = new MenuItem { Header = "注销" };

            reboot.Click  += (sender, args) => PowerControl.ExitWindows(RestartOptions.Reboot, false);
            shutDown.Click += (sender, args) => PowerControl.ExitWindows(RestartOptions.ShutDown, false);
            suspend.Click += (sender, args) => PowerControl.ExitWindows(RestartOptions.Suspend, false);
            hibernate.Click += (sender, args) => PowerControl.ExitWindows(RestartOptions.Hibernate, false);
            logoff.Click  += (sender, args) => PowerControl.ExitWindows(RestartOptions.LogOff, false);

            // The items appear in this order, after any items the menu already holds.
            ContextMenu.Items.AddMany(reboot, shutDown, suspend, hibernate, logoff);
        }
    }
}
