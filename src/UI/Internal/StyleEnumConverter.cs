/*
 * Translates style enums between Janus.Windows.Common and this namespace, in both directions, for
 * gradient mode, alpha mode, background image draw mode and tri-state. Each overload is a switch
 * that maps a member to its namesake, and the static type of the argument picks the direction. A
 * value with no case, such as Empty or an undefined number cast to the enum, becomes the target's
 * Empty.
 */
using System;
using System.Windows.Forms;
using Janus.Windows.Common;

namespace Janus.Windows.UI.Internal
{
	/// <summary>
	/// Janus (enum) classes to .Net classes conversion.
	/// </summary>
	internal class StyleEnumConverter
	{
		/// <summary>
		/// The five named gradient modes map one to one, so converting to JanusGradientMode and
		/// back returns the input for each of them.
		/// </summary>
		internal static JanusGradientMode Convert( BackgroundGradientMode value)
		{
			switch (value)
			{
				case BackgroundGradientMode.Diagonal:
                    return JanusGradientMode.Diagonal;
					
					
				case BackgroundGradientMode.DiagonalBackwards:
                    return JanusGradientMode.DiagonalBackwards;
					
					
				case BackgroundGradientMode.Horizontal:
                    return JanusGradientMode.Horizontal;
					
					
				case BackgroundGradientMode.Solid:
                    return JanusGradientMode.Solid;
					
					
				case BackgroundGradientMode.Vertical:
                    return JanusGradientMode.Vertical;
					
					
				default:
                    return JanusGradientMode.Empty;
					
					
			}
		}
		/// <summary>
		/// Reverse of the previous overload; a JanusGradientMode outside the five cases gives
		/// BackgroundGradientMode.Empty.
		/// </summary>
		internal static BackgroundGradientMode Convert(JanusGradientMode value)
		{
			switch (value)
			{
				case JanusGradientMode.Diagonal:
					return BackgroundGradientMode.Diagonal;
					
					
				case JanusGradientMode.DiagonalBackwards:
					return BackgroundGradientMode.DiagonalBackwards;
					
					
				case JanusGradientMode.Horizontal:
					return BackgroundGradientMode.Horizontal;
					
					
				case JanusGradientMode.Solid:
					return BackgroundGradientMode.Solid;
					
					
				case JanusGradientMode.Vertical:
					return BackgroundGradientMode.Vertical;
					
					
				default:
					return BackgroundGradientMode.Empty;
					
					
			}
		}
		/// <summary>
		/// Opaque, Transparent and UseAlpha map by name; anything else gives JanusAlphaMode.Empty.
		/// </summary>
		internal static JanusAlphaMode Convert( AlphaMode value)
		{
			switch (value)
			{
				case AlphaMode.Opaque:
                    return JanusAlphaMode.Opaque;
					
					
				case AlphaMode.Transparent:
                    return JanusAlphaMode.Transparent;
					
					
				case AlphaMode.UseAlpha:
                    return JanusAlphaMode.UseAlpha;
					
					
				default:
                    return JanusAlphaMode.Empty;
					
					
			}
		}
		/// <summary>
		/// Inverse of the AlphaMode overload, with AlphaMode.Empty as the fallback.
		/// </summary>
		internal static AlphaMode Convert(JanusAlphaMode value)
		{
			switch (value)
			{
				case JanusAlphaMode.Opaque:
					return AlphaMode.Opaque;
					
					
				case JanusAlphaMode.Transparent:
					return AlphaMode.Transparent;
					
					
				case JanusAlphaMode.UseAlpha:
					return AlphaMode.UseAlpha;
					
					
				default:
					return AlphaMode.Empty;
					
					
			}
		}
		/// <summary>
		/// None is a member with its own case, so it survives the round trip and stays distinct
		/// from Empty.
		/// </summary>
		internal static JanusBackgroundImageDrawMode Convert( BackgroundImageDrawMode value)
		{
			switch (value)
			{
				case BackgroundImageDrawMode.Center:
                    return JanusBackgroundImageDrawMode.Center;
					
					
				case BackgroundImageDrawMode.None:
                    return JanusBackgroundImageDrawMode.None;
					
					
				case BackgroundImageDrawMode.Stretch:
                    return JanusBackgroundImageDrawMode.Stretch;
					
					
				case BackgroundImageDrawMode.Tile:
                    return JanusBackgroundImageDrawMode.Tile;
					
					
				default:
                    return JanusBackgroundImageDrawMode.Empty;
					
					
			}
		}
		/// <summary>
		/// Back to BackgroundImageDrawMode; Center, None, Stretch and Tile come back unchanged.
		/// </summary>
		internal static BackgroundImageDrawMode Convert(JanusBackgroundImageDrawMode value)
		{
			switch (value)
			{
				case JanusBackgroundImageDrawMode.Center:
					return BackgroundImageDrawMode.Center;
					
					
				case JanusBackgroundImageDrawMode.None:
					return BackgroundImageDrawMode.None;
					
					
				case JanusBackgroundImageDrawMode.Stretch:
					return BackgroundImageDrawMode.Stretch;
					
					
				case JanusBackgroundImageDrawMode.Tile:
					return BackgroundImageDrawMode.Tile;
					
					
				default:
					return BackgroundImageDrawMode.Empty;
					
					
			}
		}
		/// <summary>
		/// Only False and True have cases, so every other TriState value becomes
		/// JanusTriState.Empty.
		/// </summary>
		internal static JanusTriState Convert( TriState value)
		{
			switch (value)
			{
				case TriState.False:
                    return JanusTriState.False;
					
					
				case TriState.True:
                    return JanusTriState.True;
					
					
				default:
                    return JanusTriState.Empty;
					
					
			}
		}
		/// <summary>
		/// Maps JanusTriState to TriState with the same two cases, and gives TriState.Empty for the
		/// rest.
		/// </summary>
		internal static TriState Convert(JanusTriState value)
		{
			switch (value)
			{
				case JanusTriState.False:
					return TriState.False;
					
					
				case JanusTriState.True:
					return TriState.True;
					
					
				default:
					return TriState.Empty;
					
					
			}
		}
	}
}
