/*
 * Shows a device camera feed on a quad mesh drawn by this object's renderer. Start picks a camera,
 * creates the WebCamTexture, binds it to the material and waits for camera permission before
 * marking the component initialized. Update then builds the quad once the feed reports real
 * dimensions. It also keeps a rotation matrix in step with the device orientation, passes it to
 * the material's _Rotation property every frame, and adjusts the assigned camera's orthographic
 * size to fit. OnDestroy stops the feed and frees the material and the mesh.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(Rect))]
public class WebCamera : MonoBehaviour 
{
    public enum ECameraSide
    {
        Front,
        Back,
    }

    public enum EOrientation 
    {
        None,
        Landscape,
        Portrait
    }

    //
    // Referencing to the main camera component
    //
    public Camera _camera = null;

    /// <summary>
    /// Read once in Start to choose between front-facing and back-facing devices.
    /// </summary>
    public ECameraSide _desiredCamera = ECameraSide.Back;
    public bool _autoPlay = true;
    private EOrientation _currentOrientation = EOrientation.None;
    /// <summary>
    /// Half the quad's height in world units, and also the orthographic size used in portrait.
    /// </summary>
    private float _orthoScale = 1f;

    private WebCamTexture webcam = null;
    private Material _mat = null;
    private Matrix4x4 _rotationMatrix = Matrix4x4.identity;
    private Vector3 _scaleVector = Vector3.one;
    private bool _initialized     = false;
    private bool _built = false;

    //
    // Initializes the various modules before first frame
    //
    void Awake()
    {
        _built = false;
    }

    //
    // Handles permanent update of the camera rotation matrix
    //
    void Update()
    {
        if ( _initialized )
        {
            if ( !_built && webcam.width > 16 )
            {
                // The mesh is built here and not in Start, because Build reads webcam.width and
                // webcam.height for the aspect ratio, and until the camera delivers its first frame
                // the texture reports a 16x16 placeholder.
                Build();
                // Portrait is forced on the build frame so the camera size and matrix get set even
                // when the device orientation is flat or unknown.
                CheckOrientation(EOrientation.Portrait);
            } else {
                CheckOrientation(EOrientation.None);
            }
            // Runs on every initialized frame, so the shader gets the identity matrix from Start
            // until an orientation is found.
            _mat.SetMatrix( "_Rotation", _rotationMatrix );            
        }
    }

    public void Play()
    {
        if ( _initialized && !webcam.isPlaying )
        {
            webcam.Play();
        }
    }

    public void Stop()
    {
        if ( _initialized && webcam.isPlaying )
        {
            webcam.Stop();
        }
    }

    //
    // Requests camera access for use and initializes the plugin
    //
    System.Collections.IEnumerator Start()
    {
        if (WebCamTexture.devices != null && WebCamTexture.devices.Length > 0) 
        {
            // Falls back to the first device when none faces the desired side.
            string desiredCameraName = WebCamTexture.devices[0].name;
            for( int cameraIdx = 0; cameraIdx < WebCamTexture.devices.Length; cameraIdx ++ )
            {
                // && binds tighter than ||, so each half pairs one facing with the matching
                // desired side.
                if( WebCamTexture.devices[ cameraIdx ].isFrontFacing && (ECameraSide.Front == _desiredCamera) ||
                    !WebCamTexture.devices[ cameraIdx ].isFrontFacing && (ECameraSide.Back == _desiredCamera) )
                {
                    desiredCameraName = WebCamTexture.devices[ cameraIdx ].name;
                    break;
                }
            }

            // Sets the app-wide frame rate, which is also the frame rate asked of the camera.
            Application.targetFrameRate = 30;

            // Screen size is only a request; the feed's real size is read later in Build.
            webcam = new WebCamTexture(desiredCameraName, Screen.width, Screen.height, Application.targetFrameRate );
            _mat = GetComponent< Renderer>().material;
            _mat.mainTexture = webcam;

            // Waits for the user to grant permission
            yield return Application.RequestUserAuthorization(UserAuthorization.WebCam);
            if ( Application.HasUserAuthorization(UserAuthorization.WebCam) )
            {
                // Initializes other tracking data
                Quaternion rotation = Quaternion.Euler(0, 0, 0);
                _scaleVector = new Vector3( 1, 1, 1 );
                _rotationMatrix = Matrix4x4.TRS(Vector3.zero, rotation, _scaleVector);

                Debug.Log("Camera Init Succeded.");
                // Until this is set, Update, Play and Stop do nothing, and if permission is denied
                // it is never set.
                _initialized = true;

                if ( _autoPlay )
                {
                    Play();
                }
            }
        } else {
            Debug.Log("Camera Init Fail: devices count = "+ WebCamTexture.devices.Length );
            // With no camera, the whole object is removed.
            Destroy(gameObject);
        }
    }

    //
    // Handles cleanup when the component is destroyed
    //
    void OnDestroy()
    {
        _initialized = false;
        if ( webcam != null )
        {
            webcam.Stop();
        }
        webcam = null;
        // The material instance and the mesh that Build made belong to this object alone.
        if ( _mat != null )
        {
            Destroy( _mat );
        }
        if ( _built )
        {
            Destroy( GetComponent<MeshFilter>().mesh );
        }
    }

    private void CheckOrientation( EOrientation forced = EOrientation.None )
    {
        // The forced value is used only when the device is flat or unknown, or when the screen
        // orientation doesn't match the device's case.
        EOrientation newDeviceOrientation = forced;
        switch( Input.deviceOrientation )
        {
            case DeviceOrientation.LandscapeLeft:
            case DeviceOrientation.LandscapeRight:
            // Only a LandscapeLeft screen counts, so a LandscapeRight screen keeps the previous
            // orientation.
            if( ScreenOrientation.LandscapeLeft == Screen.orientation )
            {
                newDeviceOrientation = EOrientation.Landscape;
            }
            break;

            case DeviceOrientation.Portrait:
            case DeviceOrientation.PortraitUpsideDown:
            if( ScreenOrientation.Portrait == Screen.orientation )
            {
                newDeviceOrientation = EOrientation.Portrait;
            }
            break;
        }

        if( newDeviceOrientation != EOrientation.None &&
            _currentOrientation != newDeviceOrientation )
        {
            _currentOrientation = newDeviceOrientation;
            // Portrait rotates the feed by -90 degrees about Z; landscape leaves it unrotated.
            float angle = -90;
            if( _currentOrientation == EOrientation.Landscape )
            {
                // On a 1920×1080 landscape screen with _orthoScale 1, the size becomes 1920 / 1080
                // ≈ 1.78.
                _camera.orthographicSize = ((float)Screen.width / (float)Screen.height) * _orthoScale;
                angle = 0;
            } else {
                _camera.orthographicSize = _orthoScale;
            }
            Debug.Log("Size: "+ _camera.orthographicSize);

            Quaternion rotation = Quaternion.Euler( 0, 0, angle );
            _rotationMatrix = Matrix4x4.TRS( Vector3.zero, rotation, _scaleVector );
        }
    }

    public void Build()
    {
        _built = true;

        // A 640×480 feed gives a scale of 1.33, so at _orthoScale 1 the quad spans x from -1.33 to
        // 1.33 and y from -1 to 1.
        float scale = (float)webcam.width / (float)webcam.height;
        Debug.Log( string.Format("dim: {0}, {1}", webcam.width, webcam.height ) );

        Vector2 unityScale = new Vector2( scale, 1 );
        Debug.Log( string.Format("size: {0}, {1}", unityScale.x, unityScale.y ) );

        Vector3[] vertices = new Vector3[]
        {
            new Vector3( unityScale.x * -_orthoScale, unityScale.y * -_orthoScale, 0 ),
            new Vector3( unityScale.x *  _orthoScale, unityScale.y * -_orthoScale, 0 ),
            new Vector3( unityScale.x * -_orthoScale, unityScale.y *  _orthoScale, 0 ),
            new Vector3( unityScale.x *  _orthoScale, unityScale.y *  _orthoScale, 0 ),
        };

        // Two triangles over vertices ordered bottom-left, bottom-right, top-left, top-right.
        int[] triangles = new int[]
        {
            0, 2, 1,
            1, 2, 3
        };

        Vector3[] normals = new Vector3[]
        {
            new Vector3( 0, 0, -1 ),
            new Vector3( 0, 0, -1 ),
            new Vector3( 0, 0, -1 ),
            new Vector3( 0, 0, -1 ),
        };

        // Each UV corner matches the vertex at the same index, so the whole texture covers the
        // quad unflipped.
        Vector2[] texCoord = new Vector2[]
        {
            new Vector2( 0, 0 ),
            new Vector2( 1, 0 ),
            new Vector2( 0, 1 ),
            new Vector2( 1, 1 ),
        };

        Mesh mesh = new Mesh();
        mesh.name = "cameraPlane";
        mesh.vertices = vertices;
        mesh.normals = normals;
        mesh.triangles = triangles;
        mesh.uv = texCoord;
        MeshFilter filter = GetComponent<MeshFilter>();
        filter.mesh = mesh;
    }

    void SetupAutofocus()
    {
    }
}
