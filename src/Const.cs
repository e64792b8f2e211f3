/// <summary>
/// Constants shared by the game: the layers that block the camera.
/// </summary>
public static class Const
{
    public const int LayerObstacles = 9;
    public const int MaskObstacles = 1 << LayerObstacles;
}
