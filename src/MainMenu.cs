/*
 * Animates the menu background each frame and switches between the menu and credits panels or
 * loads the game scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenu : MonoBehaviour
{
    public MeshRenderer whiteSpots;
    public MeshRenderer blackSpots;
    public MeshRenderer lines;
    public float scrollSpeedWhite = 1f;
    public float scrollSpeedBlack = 1f;

    public GameObject menuUI;
    public GameObject menuBackground;
    public GameObject creditsUI;

    private float t;

    private Vector2 whiteOffset = Vector2.zero;
    private Vector2 blackOffset = Vector2.zero;
    private float linesCutoff = 0.01f;

    // Update is called once per frame
    void Update()
    {
        whiteOffset += Vector2.right * scrollSpeedWhite * Time.deltaTime;
        whiteSpots.material.SetTextureOffset("_MainTex", whiteOffset);

        blackOffset += Vector2.right * scrollSpeedBlack * Time.deltaTime;
        blackSpots.material.SetTextureOffset("_MainTex", blackOffset);


        t += Time.deltaTime;
        // |sin t| repeats every π seconds, moving the cutoff between 0.05 and 0.5; at t = π/2 it
        // peaks at 0.5.
        linesCutoff = Mathf.Lerp(0.05f, 0.5f, Mathf.Abs(Mathf.Sin(t)));
        
        lines.material.SetFloat("_Cutoff", linesCutoff);
    }

    public void Play()
    {
        // Build index 1 is the same scene LevelManager.RestartGame loads.
        SceneManager.LoadScene(1);
    }

    public void Exit()
    {
        Debug.Log("Exit");
        // Quit does nothing in the editor; the log still shows that the call was made.
        Application.Quit();
    }

    public void Credits()
    {
        menuUI.SetActive(false);
        creditsUI.SetActive(true);
    }

    public void EndCredits()
    {
        menuUI.SetActive(true);
        creditsUI.SetActive(false);
    }
}
