/*
 * Serializable hue, saturation and brightness color with alpha, each stored in the range 0 to 1,
 * that converts to and from Unity Color and interpolates between colors. FromColor and ToColor
 * split the hue circle into 60-degree sectors. Lerp handles black and gray apart, because their
 * hue is undefined.
 */
using UnityEngine;

[System.Serializable]
public struct HSBColor
{
	public float h;
	public float s;
	public float b;
	public float a;

	public HSBColor( float h, float s, float b, float a )
	{
		this.h = h;
		this.s = s;
		this.b = b;
		this.a = a;
	}

	public HSBColor( float h, float s, float b )
	{
		this.h = h;
		this.s = s;
		this.b = b;
		this.a = 1f;
	}

	public HSBColor( Color col )
	{
		HSBColor temp = FromColor( col );
		h = temp.h;
		s = temp.s;
		b = temp.b;
		a = temp.a;
	}
	
	public static HSBColor FromColor( Color color )
	{
		HSBColor ret = new HSBColor( 0f, 0f, 0f, color.a );

		float r = color.r;
		float g = color.g;
		float b = color.b;

		float max = Mathf.Max( r, Mathf.Max( g, b ) );
		
		// Black returns hue and saturation 0 with brightness 0, which also avoids dividing by max
		// below.
		if( max <= 0 ) {
			return ret;
		}

		float min = Mathf.Min( r, Mathf.Min( g, b ) );
		float dif = max - min;
		
		// Example: (1, 0.5, 0) has max 1, min 0 and dif 1, takes the last branch and gets h = 0.5
		// * 60 = 30 degrees; (0, 1, 0) takes the green branch for 120 degrees.
		if( max > min ) {
			if( g == max ) {
				ret.h = ( b - r ) / dif * 60f + 120f;
			} else if( b == max ) {
				ret.h = ( r - g ) / dif * 60f + 240f;
			} else if( b > g ) {
				ret.h = ( g - b ) / dif * 60f + 360f;
			} else {
				ret.h = ( g - b ) / dif * 60f;
			}
			
			if( ret.h < 0 ) {
				ret.h = ret.h + 360f;
			}
		} else {
			ret.h = 0;
		}
		
		// Degrees are scaled to 0 to 1, so 30 degrees is stored as about 0.083.
		ret.h *= 1f / 360f;
		// Saturation is the spread relative to the maximum, e.g. (0.5, 0.25, 0.25) gives 0.25 /
		// 0.5 = 0.5.
		ret.s = ( dif / max ) * 1f;
		ret.b = max;
		
		return ret;
	}
	
	public static Color ToColor( HSBColor hsbColor )
	{
		float r = hsbColor.b;
		float g = hsbColor.b;
		float b = hsbColor.b;

		// Zero saturation is gray, so every channel stays at the brightness.
		if( hsbColor.s != 0 ) {
			float max = hsbColor.b;
			float dif = hsbColor.b * hsbColor.s;
			float min = hsbColor.b - dif;
			
			// Example: h 30/360, s 1, b 1 gives max 1, dif 1, min 0, and the first sector yields
			// (1, 0.5, 0), matching FromColor.
			float h = hsbColor.h * 360f;
			
			if( h < 60f ) {
				r = max;
				g = h * dif / 60f + min;
				b = min;
			} else if( h < 120f ) {
				r = -( h - 120f ) * dif / 60f + min;
				g = max;
				b = min;
			} else if( h < 180f ) {
				r = min;
				g = max;
				b = ( h - 120f ) * dif / 60f + min;
			} else if( h < 240f ) {
				r = min;
				g = -( h - 240f ) * dif / 60f + min;
				b = max;
			} else if( h < 300f ) {
				r = ( h - 240f ) * dif / 60f + min;
				g = min;
				b = max;
			} else if( h <= 360f ) {
				r = max;
				g = min;
				b = -( h - 360f ) * dif / 60 + min;
			} else {
				r = 0;
				g = 0;
				b = 0;
			}
		}
	
		// Clamping keeps channels in 0 to 1 even for components outside the expected range.
		return new Color( Mathf.Clamp01( r ), Mathf.Clamp01( g ), Mathf.Clamp01( b ), hsbColor.a );
	}
	
	public Color ToColor()
	{
	  return ToColor( this );
	}

	public override string ToString()
	{
		return "H:" + h + " S:" + s + " B:" + b;
	}
	
	public static HSBColor Lerp( HSBColor a, HSBColor b, float t )
	{
		float h;
		float s;

		//check special case were a or b is black -> color is set by the other one
		if( a.b == 0 ) {
			h = b.h;
			s = b.s;
		} else if( b.b == 0 ) {
			h = a.h;
			s = a.s;
		} else {
			//normal case:
			//check for special case if one of the two colors is gray (which is hue undefined)
			if (a.s == 0)
				// if saturation is 0, than we use the hue of the other color
				h = b.h;
			else if (b.s == 0)
				// same here
				h = a.h;
			else
			{
				// because both have hues, we interpolate between them
				float angle = Mathf.LerpAngle(a.h * 360, b.h * 360, t);
				// Wraps the angle back into 0 to 360 before scaling to 0 to 1.
				while (angle < 0f)
					angle += 360f;
				while (angle > 360f)
					angle -= 360f;
				h = angle / 360f;
			}

			// always linear
			s = Mathf.Lerp(a.s, b.s, t);
		}

		// Brightness and alpha are always interpolated linearly, whatever the hue case.
		return new HSBColor(
			h,
			s,
			Mathf.Lerp(a.b, b.b, t),
			Mathf.Lerp(a.a, b.a, t));
	}
}
