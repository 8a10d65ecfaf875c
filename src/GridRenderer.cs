/// <summary>
/// The block grid laid over the zone: cells of gridSize blocks, shifted by gridOffset blocks.
/// </summary>
public class GridRenderer {
	public bool visible;
	public Dimensions gridSize = new Dimensions { width = 1, height = 1 };
	public FixedPosition gridOffset;
}
