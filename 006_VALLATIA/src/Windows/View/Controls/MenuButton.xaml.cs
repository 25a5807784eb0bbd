/*
 * A menu button that keeps two flags, hovered (inverted) and toggled (pressed), and picks one of
 * four background brushes from them. Mouse enter and leave set the hover flag, and each mouse-up
 * toggles the pressed flag and switches the style of the three rectangles. Every state change ends
 * in SetBackground so the grid matches both flags. Hide clears the pressed flag, while ResetStatus
 * clears both flags and restores the round style.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Brush = System.Windows.Media.Brush;
using ComponentModel = System.ComponentModel;
using VALLATIA.Portable;

namespace VALLATIA.Windows.View.Controls
{
	public sealed partial class MenuButton
	{
		private readonly Brush defaultBackground;
		private readonly Brush invertedBackground;
		private readonly Brush pressedBackground;
		private readonly Brush pressedInvertedBackground;
		private bool inverted;
		private bool pressed;

		public MenuButton()
		{
			// The brushes are resolved before InitializeComponent, so they are ready before any
			// handler can call SetBackground.
			this.defaultBackground         = this.GetBrush("TitleGradient");
			this.pressedBackground         = this.GetBrush("PressedMenuGradient");
			this.pressedInvertedBackground = this.GetBrush("PressedInvertedMenuGradient");
			this.invertedBackground        = this.GetBrush("InvertedTitleGradient");
			this.InitializeComponent();
		}

		public void Hide()
		{
			// Clearing the pressed flag does not repaint, so the background updates on the next
			// state change.
			this.pressed    = false;
			this.Visibility = Visibility.Hidden;
		}

		public void ResetStatus()
		{
			this.pressed = this.inverted = false;
			this.firstRectangle.Style =
			this.secondRectangle.Style =
			this.thirdRectangle.Style = (Style) this.Resources["Round"];
			this.SetBackground();
		}

		public void Show()
		{
			this.Visibility = Visibility.Visible;
		}

		private Brush GetBrush(string key)
		{
			if (key == null) throw new ArgumentNullException(nameof(key));
			var code = key.GetHashCode();
			return ComponentModel.DesignerProperties.GetIsInDesignMode(this) ? new SolidColorBrush(Color.FromRgb((byte) (code / 65536), (byte) (code / 256), (byte) code)) : (Brush) System.Windows.Application.Current.Resources[key];
		}

		private void MainGrid_MouseEnter(object sender, MouseEventArgs e)
		{
			this.inverted = true;
			this.SetBackground();
		}

		private void MainGrid_MouseLeave(object sender, MouseEventArgs e)
		{
			this.inverted = false;
			this.SetBackground();
		}

		private void SetBackground()
		{
			// Hover takes the inverted pair and pressed picks within the pair, so all four
			// combinations have their own brush.
			this.mainGrid.Background =
				this.inverted ?
					this.pressed ?
						this.pressedInvertedBackground :
						this.invertedBackground :
					this.pressed ?
						this.pressedBackground :
						this.defaultBackground;
		}

		private void UserControl_Loaded(object sender, RoutedEventArgs e)
		{
			// Half the rendered height makes the ends fully round, and the radius is only applied
			// once layout has given the rectangle a positive height.
			var radius = this.firstRectangle.ActualHeight / 2;
			if (radius > 0) this.firstRectangle.RadiusX = this.secondRectangle.RadiusX = this.thirdRectangle.RadiusX = radius;
		}

		private void UserControl_MouseUp(object sender, MouseButtonEventArgs e)
		{
			// Each mouse-up flips the state, so the button acts as a toggle and the rectangle
			// style follows it.
			this.pressed = !this.pressed;
			this.firstRectangle.Style =
			this.secondRectangle.Style =
			this.thirdRectangle.Style = (Style) this.Resources[this.pressed ? "RoundPressed" : "Round"];
			this.SetBackground();
		}
	}
}
