/*
 * Extension methods that give NGUI labels and sprites short setters for text, active state and
 * color. The numeric SetText overloads use plain ToString when format is null or empty, and
 * otherwise pass format as a .NET format string. The alpha-only SetColor keeps the current RGB and
 * replaces alpha, while the color-and-alpha form takes RGB from the given color and ignores that
 * color's own alpha.
 */
using System;
using UnityEngine;

public static class NGUIExtention
{
    public static void SetText(this UILabel _this, int value, string format = "")
    {
        // For example, value 5 with format "D3" gives "005", and with the default empty format
        // gives "5"; formatting follows the current culture.
        _this.text = string.IsNullOrEmpty(format) ? value.ToString() : value.ToString(format);
    }

    public static void SetText(this UILabel _this, Decimal value, string format = "")
    {
        _this.text = string.IsNullOrEmpty(format) ? value.ToString() : value.ToString(format);
    }
    public static void SetText(this UILabel _this, float value, string format = "")
    {
        _this.text = string.IsNullOrEmpty(format) ? value.ToString() : value.ToString(format);
    }

    /// <summary>
    /// Toggles the label's whole GameObject, children included, not just the widget.
    /// </summary>
    public static void SetActive(this UILabel _this, bool arg_flag)
    {
        _this.gameObject.SetActive(arg_flag);
    }
    public static void SetColor(this UILabel _this, Color arg_color)
    {
        _this.color = arg_color;
    }
    public static void SetColor(this UILabel _this, float arg_alpha)
    {
        _this.color = new Color(_this.color.r, _this.color.g, _this.color.b, arg_alpha);
    }
    public static void SetColor(this UILabel _this, Color arg_color, float arg_alpha)
    {
        _this.color = new Color(arg_color.r, arg_color.g, arg_color.b, arg_alpha);
    }

    public static void SetActive(this UIBasicSprite _this, bool arg_flag)
    {
        _this.gameObject.SetActive(arg_flag);
    }
    public static void SetColor(this UIBasicSprite _this, Color arg_color)
    {
        _this.color = arg_color;
    }
    public static void SetColor(this UIBasicSprite _this, float arg_alpha)
    {
        _this.color = new Color(_this.color.r, _this.color.g, _this.color.b, arg_alpha);
    }
    public static void SetColor(this UIBasicSprite _this, Color arg_color, float arg_alpha)
    {
        _this.color = new Color(arg_color.r, arg_color.g, arg_color.b, arg_alpha);
    }
}
