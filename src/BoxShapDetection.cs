/*
 * Classifies a group of boxes as "vertical", "horizontal" or "quad" from its box count and its
 * bounding size in local grid units, and returns null when none fits.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class BoxShapDetection
{
	
	public static string detectShape ( BoxBase scope , List<Box> boxes  ){
		float minY = -10.0f;
		float maxY = 10.0f;
		float maxX = 10.0f;
		float minX = -10.0f;
		int boxCount = boxes.Count;
		string shape = null;
		// After this loop, minY and minX hold the largest non-negative y and x, and maxY and maxX
		// hold the most negative ones; a side with no boxes keeps its ±10 start.
		int i = 0;
		while ( i < boxes.Count )
		{
			Box item = boxes[i];
			if ( !( item.transform.localPosition.y < 0 )  )
				if ( !( item.transform.localPosition.y <= minY )  )
					minY = item.transform.localPosition.y;
			if ( !( item.transform.localPosition.y > 0 )  )
				if ( !( item.transform.localPosition.y >= maxY )  )
					maxY = item.transform.localPosition.y;
			if ( !( item.transform.localPosition.x > 0 )  )
				if ( !( item.transform.localPosition.x >= maxX )  )
					maxX = item.transform.localPosition.x;
			if ( !( item.transform.localPosition.x < 0 )  )
				if ( !( item.transform.localPosition.x <= minX )  )
					minX = item.transform.localPosition.x;
			i++;
		}
		float w = Mathf.Abs ( maxX ) + Mathf.Abs ( minX ) + 1;
		float h = Mathf.Abs ( minY ) + Mathf.Abs ( maxY ) + 1;
		i = 1;
		while ( i <= 10 )
		{
			if ( boxCount == 5 * i )
			{
				if ( Mathf.Round ( w ) == i  && Mathf.Round ( h ) == 5 )
					shape = "vertical";
				if ( Mathf.Round ( w ) == 5  && Mathf.Round ( h ) == i )
					shape = "horizontal";
			}
			i++;
		}
		// This test runs last, so a square overrides the earlier labels: 25 boxes in a 5 by 5
		// block first match i = 5 but end as "quad".
		if ( Mathf.Round ( w ) == Mathf.Round ( h )  && Mathf.Round ( w ) * Mathf.Round ( h ) == boxCount  && boxCount > 1 )
			shape = "quad";
		return shape; 
	}
}
