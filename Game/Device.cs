/*
 * Converts the screen size from pixels to centimetres using Screen.dpi, and calls a device a
 * tablet when its diagonal exceeds 14 cm. A dpi of 0 means the size is unknown: the getters then
 * throw, and IsTablet returns false.
 */
using System;
using UnityEngine;

public static class Device
{
	private const float centimetersPerInch = 2.54f;

	public static float widthInCentimeters
	{
		get
		{
			if (supportsSizesInCentimeters)
			{
				return (float)Screen.width / Screen.dpi * centimetersPerInch;
			}
			throw new InvalidOperationException("Can not compute screen width in centimeters because Screen.dpi is zero on this device!");
		}
	}

	public static float heightInCentimeters
	{
		get
		{
			if (supportsSizesInCentimeters)
			{
				return (float)Screen.height / Screen.dpi * centimetersPerInch;
			}
			throw new InvalidOperationException("Can not compute screen height in centimeters because Screen.dpi is zero on this device!");
		}
	}

	public static bool supportsSizesInCentimeters => Screen.dpi != 0f;

	public static bool IsTablet()
	{
		if (!supportsSizesInCentimeters)
		{
			return false;
		}
		float width = widthInCentimeters;
		float height = heightInCentimeters;
		// For 1080x1920 pixels at 400 dpi: 6.858 cm by 12.192 cm gives a diagonal of about 13.99
		// cm, so the device is not a tablet.
		return Mathf.Sqrt(width * width + height * height) > 14f;
	}
}
