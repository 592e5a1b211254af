/*
 * Reapplies LOD as the target terrain's maximum heightmap LOD on every frame.
 */
using UnityEngine;

public class TerrainLOD : MonoBehaviour {
	
	public Terrain targetTerrain;
	public int LOD;
	
	void	Start () {
	
	}
	
	void	Update () {
		targetTerrain.heightmapMaximumLOD = LOD;
	}
	
}
