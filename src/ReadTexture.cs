/*
 * Runs once at start-up, turning a rectangle of sourceTex into a grey index image plus a matching
 * palette strip. It collects the rectangle's distinct colors in order of first appearance,
 * stopping with an error if there are more than maxPalColors. Each pixel then gets the grey for
 * its color's palette index, keeping its own alpha, and the result is saved as Source.png. The
 * distinct colors go into a maxPalColors-by-1 strip saved as Pal.png. HSVToRGB is a separate
 * static conversion.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;

public class ReadTexture : MonoBehaviour
{
	public Texture2D sourceTex;
	
	public Rect sourceRect;
	
	
	/// <summary>
	/// Limit on distinct colors; also the palette width and the grey ramp's divisor.
	/// </summary>
	float maxPalColors = 256;
	
	
	/// <summary>
	/// H is taken as 0..1 and scaled into six sectors. For example, H=0.5 gives fSector 3, f 0,
	/// case 4, so the result is (p, V, V).
	/// </summary>
	public static Color HSVToRGB(float H, float S, float V)
	{
		// Grey and black shortcuts. The switch leaves black for H outside about -1/6..7/6.
		if (S == 0) {
			return new Color( V,V,V );
		}
        else if ( V == 0 )
        	return new Color( 0,0,0 );
        else 
        {
			Color outCol= Color.black;
			float fSector = H * 6;
  			int	iSector = Mathf.FloorToInt(fSector);

  			float f = fSector - iSector;
    
    		float p = V * (1-S);
    		float q = V * (1-S*f);
    		float t = V * (1-S*(1-f));
    	
    		// The +1 offset means cases 0 and 7 repeat sectors 6 and 1 for H slightly below 0 or
    		// at 1.
    		switch (iSector+1 )
    		{
      			case 0:
     					outCol.r = V;
      					outCol.g = p;
      					outCol.b = q;
       			break;
      			case 1:
      					outCol.r = V;
      					outCol.g = t;
      					outCol.b = p;
      			break;
      			case  2:
      					outCol.r = q;
      					outCol.g = V;
      					outCol.b = p;
      			break;
      			case 3:
      					outCol.r = p;
      					outCol.g = V;
      					outCol.b = t;
      			break;
      			case 4:
      					outCol.r = p;
      					outCol.g = q;
      					outCol.b = V;
      			break;
      			case 5:
      					outCol.r = t;
      					outCol.g = p;
      					outCol.b = V;
      			break;
      			case 6:
      					outCol.r = V;
      					outCol.g = p;
      					outCol.b = q;
      			break;
      			case 7:
      					outCol.r = V;
      					outCol.g = t;
      					outCol.b = p;
      			break;
    		}
			// Clamps in case S or V fall outside 0..1.
			outCol.r = Mathf.Clamp(outCol.r, 0,1);
			
			outCol.g = Mathf.Clamp(outCol.g, 0,1);
			outCol.b = Mathf.Clamp(outCol.b, 0,1);
			return outCol;
		}
		
	}
    // Use this for initialization
    void Start()
    {
    	int x0 = Mathf.FloorToInt( sourceRect.x);
    	int y0 = Mathf.FloorToInt( sourceRect.y);
    	int width = Mathf.FloorToInt( sourceRect.width);
    	int height = Mathf.FloorToInt( sourceRect.height);
    	
    	// The floored rectangle must lie inside the texture.
    	Color[] pix = sourceTex.GetPixels(x0,y0,width, height);
    	
    	
    	List<Color> palCols = new List<Color>();
    	List<Color> paletteCols = new List<Color>();
		
		
		Debug.Log("** Creating Pal **");
    	//Create the Color Pal
    	foreach( Color col in pix)
    	{
    		if (( palCols.Count <= 0 ) || (!palCols.Contains( col)))
    		{
    			palCols.Add(col);
    			// Stops scanning at 257 colors, so the check below fails early and no files are
    			// written.
    			if (palCols.Count > maxPalColors)
    				break;
    		}
    	}
    	if (palCols.Count > maxPalColors)
    	{
    		Debug.LogError("** Pal Count to large [" + palCols.Count + "] **");
    		return ;
    	}
    	
    	//Create a useless Pal
    	float greyStep = 1f/maxPalColors ;
    	for (int i= 0; i < maxPalColors; i++)
    	{
    		Color col = new Color( i*greyStep, i * greyStep, i * greyStep, i * greyStep);
    		paletteCols.Add(col);
    	}
    	
		
    	for (int i= 0; i < pix.Length ; i++)
    	{
    		Color col = pix[ i];
    		if (palCols.Contains(col))
    		{
    			// Linear search, so a pixel's palette index is its first matching entry.
    			for( int p = 0; p < palCols.Count; p++)
    			{
    				if ( palCols[ p] == col)
    				{
    					// Keeps the source alpha, so the ramp's alpha is never written out. The first
    					// match ends the search, so the grey is not matched again.
    					col = new Color( paletteCols[ p].r, paletteCols[ p].g, paletteCols[ p].b, col.a);
    					break;
    				}
    			}
    		}
    		pix[ i] = col;
    	}
    	
    	
    	Texture2D sourcePal = new Texture2D(width, height, TextureFormat.RGBA32, false, false);
    	sourcePal.SetPixels( pix);
    	sourcePal.Apply();
    	
    	byte[] fileData=sourcePal.EncodeToPNG();
		// Writes into the project's Assets folder, and the PalTest folder must already exist.
		File.WriteAllBytes(Application.dataPath+"/../Assets/Sprites/PalTest/Source.png", fileData);
		
    	// Pixel p holds the color whose grey is p/256 in Source.png.
    	Texture2D actualPal = new Texture2D( (int)maxPalColors, 1, TextureFormat.RGBA32, false, false);
    	
    	Color[] palPix = actualPal.GetPixels();
    	Color palOver = new Color(0,0,0,0);
    	for (int i= 0; i < maxPalColors; i++)
    	{
    		if ( i < palCols.Count)
    		{
    			palPix[i] = palCols[ i];
    		}
    		else
    		{
    			// Unused slots are transparent black.
    			palPix[i] = palOver;
    		}
    	}
    	actualPal.SetPixels( palPix);
    	actualPal.Apply();
		fileData=actualPal.EncodeToPNG();
		File.WriteAllBytes(Application.dataPath+"/../Assets/Sprites/PalTest/Pal.png", fileData);
		
		Debug.Log("Pal Count " + palCols.Count);
		Debug.Log("** Pal Finished **");
    }
   
}
