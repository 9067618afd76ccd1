/*
 * Shows a short-lived status icon near its parent object. Launch picks a texture from the stat
 * type and its value, or destroys the object when the value falls in a band that has no icon.
 * After a successful Launch, Update drifts the icon upward, turns it to face away from the camera,
 * and destroys it after three seconds. OnDestroy then frees the material copy that Launch took.
 * Launch must be called first, because launched starts false and Update does nothing until it is
 * set.
 */
using UnityEngine;

public class Emoji : MonoBehaviour {

    /// <summary>
    /// Gates Update. Only Launch sets it true, so an emoji that was never launched stays still and
    /// its timer never starts.
    /// </summary>
    public bool launched = false;
    public Texture faceSad;
    public Texture faceCool;
    public Texture faceCoolPlus;
    public Texture faceHappy;
    public Texture faceLove;
    public Texture faceHeart;
    public Texture faceDrown;
    public Texture faceThirsty;
    public Texture faceHungry;
    public Texture faceSadSun;
    public Texture faceHot;
    public EmojiType visual;
    /// <summary>
    /// Per-object material taken in Launch, textured there and destroyed in OnDestroy.
    /// </summary>
    Material face;

    public float internalValue;
    public float elapsed = 0.0f;

    public enum EmojiType
    {
        Face,
        Fertilizer,
        Water,
        Sun
    }

    void Start () {
    }
	
	// Update is called once per frame
	void Update () {
        if (launched)
        {
            // Time only counts while launched, so the three-second lifetime starts at Launch.
            elapsed += Time.deltaTime;
            const float speed = 0.15f;
            // Moves 0.15 units per second along the object's own up axis, because Translate
            // defaults to local space. That is about 0.45 units over the whole lifetime.
            transform.Translate(Vector3.up * speed * Time.deltaTime);
            Vector3 dir = transform.position - Camera.main.transform.position;
            // LookAt takes a world point, so the offset is added to the position: the emoji looks
            // along the camera-to-emoji direction, away from the camera.
            transform.LookAt(transform.position + dir);
            if (elapsed >= 3) Destroy(gameObject);
        }
	}

    void OnDestroy () {
        // The material instance that Launch made belongs to this emoji alone.
        if (face != null) Destroy(face);
    }

    public void Launch(EmojiType e, float value)
    {
        // Reading renderer.material gives this renderer its own material instance, so setting
        // mainTexture below changes only this emoji.
        face = GetComponent<MeshRenderer>().material;
        // Set to true when the value lands in a band that has no icon. The object is then
        // destroyed instead of launched.
        bool borrar = false;
        transform.localScale = new Vector3(0.015f, 0.015f,0.015f);
        // Sits 0.02 above the parent origin with a small random spread: x in -0.01 to 0.01 and z
        // in 0 to 0.02.
        transform.localPosition = new Vector3(Random.Range(-0.01f, 0.01f), 0.02f, Random.Range(0.0f, 0.02f));
        internalValue = value;
        // The bands do not overlap, so exactly one branch applies per type. For example, Face 70
        // gives faceLove (65 ≤ 70 < 80), Water 50 gives no icon (40 ≤ 50 < 75), and Sun 95 gives
        // faceHot.
        switch (e)
        {
            case EmojiType.Face:
                if (value < 40) face.mainTexture = faceSad;
                if (value >= 40 && value < 65) face.mainTexture = faceHappy;
                if (value >= 65 && value < 80) face.mainTexture = faceLove;
                if (value >= 80) face.mainTexture = faceHeart;
                break;
            case EmojiType.Fertilizer:
                if (value < 30) face.mainTexture = faceHungry;
                if (value >= 30) borrar = true;
                break;
            case EmojiType.Sun:
                if (value < 30) face.mainTexture = faceSadSun;
                if (value >= 30 && value < 90) borrar = true;
                if (value >= 90) face.mainTexture = faceHot;
                break;
            case EmojiType.Water:
                if (value < 40) face.mainTexture = faceThirsty;
                if (value >= 40 && value < 75) borrar = true;
                if (value >= 75) face.mainTexture = faceDrown;
                break;
        }

        if (borrar)
        {
            Debug.Log("DONT SHOW, DESTROY");
            Destroy(gameObject);
        }
        else
            launched = true;
    }
}
