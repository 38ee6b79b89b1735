/*
 * Each frame, places an AR marker at its source item's offset from the device's GPS fix, or pins
 * it in front of the AR camera once within catch range. It shows or hides the icon by distance,
 * scales the marker with distance and labels it in yards. The thresholds are static, so every
 * instance rewrites them each frame from the GPS accuracy. Assigning SourceItem also swaps the
 * icon texture.
 */
using UnityEngine;

//This should reside on the AR asset as the true source object
public class ARItem : MonoBehaviour
{
    public TextMesh textLabel;

    public MeshRenderer iconObj;

    public GameObject labelObj;

    //SOURCE ITEM BASED ON LATITUDE LONGITUDE
    private STL250Item sourceItem;

    public STL250Item SourceItem
    {
        get
        {
            return sourceItem;
        }

        set
        {
            // Goes through SetItem so the icon texture always matches the new item.
            SetItem(value);
        }
    }

    private Transform mTransform;

    private static float MIN_SCALE = 1.0f,MAX_SCALE = 100f;

    private static float YARD = 0.9144f;

    private static float perfectVisibilityDistance = 101.0f * YARD;

    private static float perfectCatchDistance = 34.0f * YARD;

    public static float VISIBILITY_DISTANCE = 101.0f * YARD;

    public static float CATCH_DISTANCE = 34.0f * YARD;

    private static float FREEZE_ICON_DIST = 8.0f;

    private static string debugText = string.Empty;

    // The prefab's own icon, shown again for items that are not a vendor's.
    private Texture defaultIcon;

    // Use this for initialization
    void Start()
    {
        mTransform = transform;
    }

    void OnGUI()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // Widens both radii by the GPS accuracy range, e.g. 101 yards is about 92.35 m plus that
        // range.
        VISIBILITY_DISTANCE = perfectVisibilityDistance + _GPSController.AccuracyRange();

        CATCH_DISTANCE = perfectCatchDistance + _GPSController.AccuracyRange();

        if (sourceItem != null && Input.location.status == LocationServiceStatus.Running)
        {
            debugText = "Source Item Exist";
            float latitude = Input.location.lastData.latitude;
            float longitude = Input.location.lastData.longitude;

            Vector2 diff = Navigation.lldiff(latitude, longitude, sourceItem.Lat, sourceItem.Lon);

            sourceItem.Distance = diff;

            //Getting nearby locations
            if (diff.magnitude < CATCH_DISTANCE)
            {
                debugText = "Source Item Within Range";
                GameObject arcam = GameObject.Find ("AREngineCamera");

                // Within catch range the marker stops tracking GPS and is pinned 8 units along the
                // camera's forward, then lowered one unit.
                mTransform.localPosition = arcam.transform.forward * FREEZE_ICON_DIST;

                mTransform.localPosition -= Vector3.up;
                iconObj.renderer.enabled = GameScreenController.state == GameState.AR;
                labelObj.SetActive(false);
            }
            else
            {
                // The offset's x goes on the X axis and its y on the Z axis, at height zero.
                mTransform.localPosition = new Vector3(diff.x, 0.0f, diff.y);
            }

            if (diff.magnitude < VISIBILITY_DISTANCE)
            {
                Debug.Log("Object in sight!");

                iconObj.renderer.enabled = GameScreenController.state == GameState.AR;

                if (diff.magnitude > CATCH_DISTANCE)
                {
                    labelObj.SetActive(false);
                }
            }
            else
            {
                Debug.Log("Object out of sight!");
                iconObj.renderer.enabled = false;
                labelObj.SetActive(false);
            }

            // Aiming at twice its own position turns the marker to face away from the origin.
            mTransform.LookAt(mTransform.position * 2.0f );
            // At 500 m the lerp gives 50.5; from 1000 m on, the scale stays at 100.
            float scale = Mathf.Clamp(Mathf.Lerp(MIN_SCALE, MAX_SCALE , diff.magnitude / 1000.0f), MIN_SCALE, MAX_SCALE);

            mTransform.localScale = new Vector3(scale, scale, scale);
            // E.g. 91.44 m divided by YARD rounds to 100 yards away.
            textLabel.text = string.Empty + Mathf.RoundToInt(diff.magnitude/YARD) + " yards away";
        }
        else
        {
            debugText = "Source Item is Null";
        }
    }

    void SetItem(STL250Item newItem)
    {
        // Caches the texture only on the first assignment, before any vendor swap, so later
        // non-vendor items get the prefab's icon back.
        if (sourceItem == null)
            defaultIcon = iconObj.material.mainTexture;
        sourceItem = newItem;
        if(newItem.IsVendorItem)
            iconObj.material.mainTexture = Resources.Load ("3d-trash-bottle") as Texture2D;
        else
            iconObj.material.mainTexture = defaultIcon;
    }
}
