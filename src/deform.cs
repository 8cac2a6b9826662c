/*
 * Drives the deform image feature: doDeform clears the image-list popup, resets the view and shows
 * the popup; SetSmall and SetVerySmall pick which bottom surface gets the image and open a file
 * picker; SetImage loads the chosen file as a texture onto that surface. bottomName is the shared
 * state linking the picker choice to the surface SetImage paints, and DM exposes the instance
 * statically.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;


public class deform : MonoBehaviour
{

    [SerializeField] GameObject canbas;
    [SerializeField] GameObject position;
    /// <summary>
    /// Assigned in Start, so it stays null until this component has started.
    /// </summary>
    public static deform DM;

    public string bottomName;
    public Transform saveListPopup;
    public string deformFolderName;

    [HideInInspector]
    public Text saveFolderBlocktext;

    // Start is called before the first frame update
    void Start()
    {
        DM = this;

        bottomName = "bottomSmall";
        deformFolderName = Application.streamingAssetsPath + "/deformImage";
        saveFolderBlocktext = GetComponentInChildren<Text>();
    }

    // Update is called once per frame
    void Update()
    {
      
    }
    
    public void doDeform()
    {
        //삭제
        for (int i = 0; i < saveListPopup.GetChild(0).GetChild(0).childCount; i++)
        {
            // Destroy takes effect at the end of the frame, so childCount stays the same while
            // this loop indexes the children.
            Destroy(saveListPopup.GetChild(0).GetChild(0).GetChild(i).gameObject);
        }
        //삭제--

        BlockScale.BSC.draw3(0, 0);

        Debug.Log("isCameraRotStateUp" + canbas.GetComponent<CameraRotate>().isCameraRotStateUp);
        // ClickUpDown runs only when isCameraRotStateUp is false, before movehome is called on the
        // IOcontrol object.
        if (canbas.GetComponent<CameraRotate>().isCameraRotStateUp == false)
        {
            canbas.GetComponent<CameraRotate>().ClickUpDown();
        }
       
        position.GetComponent<IOcontrol>().movehome();

        saveListPopup.gameObject.SetActive(true);
    }
    //가구용 or 벽지용 눌렀을때 
    public void SetSmall()
    {
        bottomName = "bottomSmall";
        // The chosen surface goes to local y -199 and the other one to -299.
        GameObject.Find(bottomName).transform.localPosition = new Vector3(0, -199, 0);
        GameObject.Find("bottomVerySmall").transform.localPosition = new Vector3(0, -299, 0);
        string loadFolder = Application.streamingAssetsPath + "/deform/";
        // CreateDirectory does nothing if the folder exists, so the picker opens on an existing
        // folder; a chosen path goes to SetImage and cancelling does nothing.
        Directory.CreateDirectory(loadFolder);
        FileManager.Load("디폼 불러오기", new string[] { "png", "jpeg", "jpg" }, loadFolder, (string path) => { SetImage(path); }, () => { });
    }
    //벽지용에 불러오기 눌렀을때
    public void SetVerySmall()
    {
        bottomName = "bottomVerySmall";
        GameObject.Find(bottomName).transform.localPosition = new Vector3(0, -199, 0);
        GameObject.Find("bottomSmall").transform.localPosition = new Vector3(0, -299, 0);
        string loadFolder = Application.streamingAssetsPath + "/deform/";
        Directory.CreateDirectory(loadFolder);
        FileManager.Load("디폼 불러오기", new string[] { "png", "jpeg", "jpg" }, loadFolder, (string path) => { SetImage(path); }, () => { });
    }

    

    //선택한 이미지 파일을 불러와서 디폼 벽지에 적용
    public void SetImage(string filePath)
    {
        byte[] imageBytes = System.IO.File.ReadAllBytes(filePath);
        // The 1x1 size is a placeholder; LoadImage decodes the PNG or JPEG bytes and resizes the
        // texture to the image.
        Texture2D texture = new Texture2D(1, 1);
        texture.LoadImage(imageBytes);

        //디폼 벽지에 적용주는 부분
        GameObject.Find(bottomName).transform.GetComponent<Renderer>().material.mainTexture = texture;
        GameObject.Find(bottomName).transform.localPosition = new Vector3(0, -199, 0);
        // Goes through the static DM, which is the instance whose Start ran last.
        DM.saveListPopup.gameObject.SetActive(false);
    }

    public void SetList()
    {
        object[] imageRes;

        for (int i = 0; i < saveListPopup.GetChild(0).GetChild(0).childCount; i++)
        {
            Destroy(saveListPopup.GetChild(0).GetChild(0).GetChild(i).gameObject);
        }

        // Loads every asset under Resources/deImage; each is cast to Texture2D and gets one
        // ImageListBtn in the list content, labelled with its name plus ".png".
        imageRes = Resources.LoadAll("deImage/");
        foreach (var item in imageRes)
        {
            Debug.Log(item);
            GameObject imageButton = Instantiate(Resources.Load("ImageListBtn"), saveListPopup.GetChild(0).GetChild(0)) as GameObject;
            Texture2D image = item as Texture2D;
            Debug.Log(image);
            imageButton.GetComponentInChildren<Text>().text = image.name + ".png";
        }
    }

    public void XClick()
    {
        // Hides the list popup and destroys its entries with the same clearing loop used by
        // doDeform and SetList.
        saveListPopup.gameObject.SetActive(false);

        //삭제
        for (int i = 0; i < saveListPopup.GetChild(0).GetChild(0).childCount; i++)
        {
            Destroy(saveListPopup.GetChild(0).GetChild(0).GetChild(i).gameObject);
        }
        //삭제--
    }

    
}
