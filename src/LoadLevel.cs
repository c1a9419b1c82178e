using UnityEngine;
using UnityEngine.SceneManagement;


public class LoadLevel : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // GetKey fires on every frame the key is held. The "Menu" scene must be in the build.
        if (Input.GetKey(KeyCode.Escape))
		{ 
			SceneManager.LoadScene("Menu");
		}
    }

    /// <summary>
    /// Public so a UI event can pass in the scene name.
    /// </summary>
    public void Load(string scene_name) {
        SceneManager.LoadScene(scene_name);
    }
}
