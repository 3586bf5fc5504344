/*
 * Draws an on-screen debug panel with Unity's immediate-mode GUI that lets a tester switch scene
 * objects on and off. Start scales the button sizes from a 1024x768 reference to the current
 * screen. Update keeps looking up the object tagged Player until one exists. OnGUI draws a master
 * show/hide button, then one toggle for that player object and one for each entry in Stuff, tinted
 * green when active in the hierarchy and red when not.
 */
using UnityEngine;

public class EnvironmentHandler : MonoBehaviour
{
    /// <summary>
    /// Objects listed here each get a toggle button, laid out in columns beside the player's
    /// button.
    /// </summary>
    public GameObject[] Stuff;

    private float ButtonWidth { get; set; }
    private float ButtonHeight { get; set; }
    private float StartXPosition { get; set; }
    private float StartYPosition { get; set; }

    private GameObject Avatar;
    private bool _showButtons;
    private Vector2 buttonPosition = new Vector2();

    private void Start()
    {
        _showButtons = true;
        // Sizes scale from a 1024x768 layout: on a screen 1536 pixels high the button height
        // becomes 50 * 1536 / 768 = 100.
        ButtonHeight = 50f * Screen.height / 768f;
        ButtonWidth = 200f *Screen.width / 1024f;
        StartXPosition = ButtonWidth;
        StartYPosition = 300f * Screen.height / 768f;
    }

    private void Update()
    {
        if (Avatar == null)
        {
            Avatar = GameObject.FindGameObjectWithTag("Player");
        }
    }

    private void OnGUI()
    {       

        if(GUI.Button(new Rect(0f, Screen.height - ButtonHeight, ButtonWidth, ButtonHeight), "Show buttons"))
        {
            ToggleShowButtons();
        }

        // Panel visibility starts on in Start and flips each time the bottom-left button is
        // pressed.
        if (_showButtons)
        {
            buttonPosition.Set(StartXPosition, StartYPosition);
            // The player button sits at row 0 of the first column and reads Avatar.name, so an
            // object tagged Player must already have been found by Update.
            DrawButton(buttonPosition, Avatar.name, Avatar);

            int currentColumn = 0;
            int currentRow = 1;

            for (int ii = 0; ii < Stuff.Length; ++ii)
            {
                buttonPosition.Set( StartXPosition + ButtonWidth * currentColumn, StartYPosition + ButtonHeight * currentRow);
                DrawButton(buttonPosition, Stuff[ii].name, Stuff[ii]);
                currentRow++;
                // Columns hold rows 0 to 7, and the first column starts at row 1 under the player
                // button, so it holds 7 entries: the eighth entry (ii = 7) lands at column 1, row
                // 0.
                if(currentRow == 8)
                {
                    currentRow = 0;
                    currentColumn++;
                }
            }
        }
    }
 
    private void DrawButton(Vector2 data, string title, GameObject toggle)
    {
        // Sets the shared GUI tint before drawing, so the colour shows the state from before any
        // click this frame.
        GUI.backgroundColor = ((toggle.activeInHierarchy) ? Color.green : Color.red);

        if (GUI.Button(new Rect(data.x, data.y, ButtonWidth, ButtonHeight), title))
        {
            Toggle(toggle);
        }
    }

    /// <summary>
    /// The array overload sets no tint, so its button keeps whatever background colour the last
    /// single-object button left in GUI.backgroundColor.
    /// </summary>
    private void DrawButton(Vector2 data, string title, GameObject[] toggle)
    {
        if (GUI.Button(new Rect(data.x, data.y, ButtonWidth, ButtonHeight), title))
        {
            Toggle(toggle);
        }
    }

    private void Toggle(GameObject toggle)
    {
        // Null entries are skipped, so an empty slot in the array does nothing when clicked.
        if (toggle != null)
        {
            toggle.SetActive((toggle.activeInHierarchy) ? false : true);
        }
    }

    private void Toggle(GameObject[] toggle)
    {
        foreach(GameObject test in toggle)
        {
            Toggle(test);
        }
    }

    private void ToggleShowButtons()
    {
        _showButtons = !_showButtons;
    }
}
