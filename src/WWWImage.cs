using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WWWImage : MonoBehaviour
{
    public string url;

    // Start is called before the first frame update
    void Start()
    {

    }

    public void LoadUrl()
    {
        // Loading runs as a coroutine on this component, so disabling or destroying the object
        // stops it before the texture is set.
        StartCoroutine(LoadUrlCoroutine());
    }

    public IEnumerator LoadUrlCoroutine()
    {
        using (WWW www = new WWW(url))
        {
            // Waits for the download to finish or fail; the texture is read only afterwards, while
            // the request is still open inside the using block.
            yield return www;
            RawImage image = GetComponent<RawImage>();
            // A failed download keeps the image it had.
            if (string.IsNullOrEmpty(www.error))
                image.texture = www.texture;
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
