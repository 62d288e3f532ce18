/*
 * Title screen: clicking the start button loads the scene named SceneGame, which replaces the
 * current scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UITitle : MonoBehaviour
{
    [SerializeField] private Button _btnStart;

    private void Awake()
    {
        _btnStart.onClick.AddListener(OnClickStart);
    }

    private void OnClickStart()
    {
        SceneManager.LoadScene("SceneGame");
    }
}
