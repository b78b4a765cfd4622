/*
 * Each frame cuts the sibling Text to maxLetters characters ending in limitPostfix; for example,
 * 10 letters with ".." keep 8 characters plus "..".
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class TextCutter : MonoBehaviour
{
    private Text label;
    [SerializeField]
    private int maxLetters = int.MaxValue;
    [SerializeField]
    private string limitPostfix = "..";

    private void Awake()
    {
        label = GetComponent<Text>();
    }

    void Update ()
    {
        if(label == null)
        {
            return;
        }

        if(label.text.Length > maxLetters)
        {
            // The result has exactly maxLetters characters, so later frames leave it alone;
            // maxLetters must be at least limitPostfix.Length, or Substring throws.
            label.text = label.text.Substring(0, maxLetters- limitPostfix.Length)+limitPostfix;
        }
    }

    private void OnDestroy()
    {
        label = null;
    }
}
