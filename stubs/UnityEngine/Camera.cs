// Stand-in for UnityEngine.Camera (Unity can't run here): renders nothing; it keeps the lens
// settings that the game sets and maps screen points to world points as an orthographic camera
// looking along +z (the UI camera) does.
namespace UnityEngine
{
    [System.Flags]
    public enum DepthTextureMode
    {
        Depth = 1
    }

    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;

        public float farClipPlane { get; set; } = 1000f;

        public bool orthographic { get; set; }

        /// <summary>Half the view's height in world units.</summary>
        public float orthographicSize { get; set; } = 5f;

        public DepthTextureMode depthTextureMode { get; set; }

        /// <summary>
        /// Screen pixels to world: the screen centre is the camera's position, half the screen
        /// height spans orthographicSize units, and z is the camera's z plus the given distance.
        /// With size 5 on a 1920-high screen a point 192 px right of centre is 1 unit right.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 cameraPosition = transform.position;
            float unitsPerPixel = orthographicSize / (Screen.height / 2f);
            return new Vector3(cameraPosition.x + (position.x - Screen.width / 2f) * unitsPerPixel,
                cameraPosition.y + (position.y - Screen.height / 2f) * unitsPerPixel,
                cameraPosition.z + position.z);
        }
    }
}
