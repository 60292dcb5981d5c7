/*
 * Value type that pairs two integer coordinates, X and Y.
 */
using UnityEngine;

public struct Grid
{
	public int X,Y;
	public Grid(int x,int y)
	{
		this.X=x;
		this.Y=y;
	}
	
}
