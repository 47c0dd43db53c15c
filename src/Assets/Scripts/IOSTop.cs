/*
 * Bootstrap component: Start creates a CoreData object that survives scene loads and picks the
 * build type from the platform and screen height. Update then loads the Title scene, or Title5
 * when the build type is iPhone5.
 */
using UnityEngine;

public class IOSTop : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        // Coredataを生成しておく
        GameObject goCreate = new GameObject("Core Data");
        goCreate.AddComponent<CoreData>();
        DontDestroyOnLoad(goCreate);

        // 現在の端末のサイズを取る
        CoreData.BuildType = BaseScene.SceneBuildType.Default; 
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // Only an iPhone player with a screen 1136 pixels tall selects iPhone5; every other
            // device keeps Default.
            if (Screen.height == 1136 )
            {
                CoreData.BuildType = BaseScene.SceneBuildType.iPhone5;
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        // 次のシーンへ移動
        string szNextSceneName = "Title";
        if (CoreData.BuildType == BaseScene.SceneBuildType.iPhone5)
        {
            szNextSceneName = szNextSceneName + "5";
        }

        if (UnityEngine.Debug.isDebugBuild)
        {
            Debug.Log(szNextSceneName);
        }

        Application.LoadLevel(szNextSceneName);

    }
}
