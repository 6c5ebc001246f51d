using UnityEngine;

public class UtilityAlgebra
{
	/// <summary>
	/// gets the vector from point p_PointPos to hit point on line
	/// </summary>
	/// <returns>
	/// The <see cref="Vector3"/>.
	/// </returns>
	public static Vector3 GetVectorToLine( Vector3 p_PointPos, Vector3 p_LinePos, Vector3 p_LineNormal )
	{
		// algorithm from http://mathworld.wolfram.com/Point-LineDistance3-Dimensional.html

		float t = ( (p_PointPos[0]*p_LineNormal[0]+p_PointPos[1]*p_LineNormal[1]+p_PointPos[2]*p_LineNormal[2]) - 
		(p_LinePos[0]*p_LineNormal[0]+p_LinePos[1]*p_LineNormal[1]+p_LinePos[2]*p_LineNormal[2]) ) / 
		(p_LineNormal[0]*p_LineNormal[0]+p_LineNormal[1]*p_LineNormal[1]+p_LineNormal[2]*p_LineNormal[2]);

		// the hit point is not on the segment, so exit here
		if( t > 1 || t < 0 )
		{
			return Vector3.zero;
		}
	
		return ( p_PointPos - ( p_LinePos + p_LineNormal * t ) );
	}

}
