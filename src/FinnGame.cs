using UnityEngine;

public class FinnGame : MonoBehaviour
{
    public bool end;
    bool konechryOdejit = false;

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.GetComponent<PlayerPawn>() != null && other.gameObject.GetComponent<PlayerPawn>().isControlled)
        {
            end = true;
            UIManager.Instance.EndWarning.SetActive(true);
            return;
        }
    }

    void Start() { 
        MyInputManager.Input.Player.Attack.started += _ =>
        {
            Next();
        };
#if UNITY_WEBGL
        UIManager.Instance.GoodEnd.transform.GetChild(1).gameObject.SetActive(false);//disable button
        UIManager.Instance.GoodEnd.transform.GetChild(2).gameObject.SetActive(false);//disable button
        UIManager.Instance.BadEnd.transform.GetChild(1).gameObject.SetActive(false);//disable button
        UIManager.Instance.BadEnd.transform.GetChild(2).gameObject.SetActive(false);//disable button
#endif
    }
    private void Next()
    {
        if (!end) return;
        if (konechryOdejit) {
#if UNITY_STANDALONE_WIN || UNITY_EDITOR 
            Application.Quit();
#endif
            return;
        }
        if(PlayerController.collectible > 0)
        {
            UIManager.Instance.BadEnd.SetActive(true);
            konechryOdejit=true;
            return;
        }
        UIManager.Instance.GoodEnd.SetActive(true);
        konechryOdejit = true;
    }
    private void Update()
    {
        if (!end)
            return;

        MyInputManager.Input.Player.Enable();
        MyInputManager.Input.UI.Enable();
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
    }
}
