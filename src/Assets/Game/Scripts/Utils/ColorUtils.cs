/*
 * Parses a hex string into a Unity Color, two hex digits per channel.
 */
using System.Globalization;
using UnityEngine;

namespace LorvaTor {
    public static class ColorUtils {
        // "0xRRGGBB", "#RRGGBB" or "RRGGBB", with an optional AA
        public static Color hexToColor(string hex) {
            // Removes every "0x" and "#" in the string, not only a leading one.
            hex = hex.Replace("0x", "").Replace("#", "");
            byte r = byte.Parse(hex.Substring(0, 2), NumberStyles.HexNumber);
            byte g = byte.Parse(hex.Substring(2, 2), NumberStyles.HexNumber);
            byte b = byte.Parse(hex.Substring(4, 2), NumberStyles.HexNumber);
            // With only six digits, alpha is 255, so "FF8000" gives (1, 0.502, 0, 1).
            byte a = hex.Length >= 8 ? byte.Parse(hex.Substring(6, 2), NumberStyles.HexNumber) : (byte)255;
            return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
        }
    }
}
