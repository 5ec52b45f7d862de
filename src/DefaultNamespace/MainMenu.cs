/*
 * Bobs the logo transforms up and down in a staggered sine wave and loads build scene 1 on any
 * touch or key press.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace DefaultNamespace
{
    public class MainMenu : MonoBehaviour
    {
        [SerializeField] private Transform[] logo;
        [SerializeField] private float speed, amount, offset;

        private Vector3 basePos;
        
        
        void Start()
        {
            // Every logo is placed relative to the first logo's starting position.
            basePos = logo[0].position;
        }

        void Update()
        {
            for (int i = 0; i < logo.Length; i++)
            {
                // Logo i lags by offset*i seconds; with offset 0.2 and speed 3, logo 2 uses
                // sin((t+0.4)*3)*amount.
                logo[i].position = basePos + new Vector3(0f, Mathf.Sin((Time.time + offset*i) * speed) * amount, 0f);
            }

            if (Input.touchCount > 0 || Input.anyKeyDown)
            {
                Debug.Log("loading next scene");
                LoadScene(1);
            }
        }
        
        public void LoadScene(int buildSceneIndex)
        {
            SceneManager.LoadScene(buildSceneIndex);
        }
        
        public void LoadScene(string sceneName)
        {
            SceneManager.LoadScene(sceneName);
        }
    }
}
