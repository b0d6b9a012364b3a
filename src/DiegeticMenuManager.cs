/*
 * Keeps the in-world menu's children in step with two fields: the chosen menu name and whether the
 * menu shows. Each public change sets the fields and then runs UpdateMenus. That method activates
 * only the children named like the chosen menu, and only while the menu shows. A name that matches
 * no child hides every child while menuShown stays true.
 */
using UnityEngine;

public class DiegeticMenuManager : MonoBehaviour
{
    // The in-world menu: its children are the menus, of which one is displayed while it shows.
    private string menuDisplayed = "MainMenu";

    private bool menuShown = true;

    public static DiegeticMenuManager instance
    {
        get;
        private set;
    }

    private void Awake()
    {
        instance = this;
        UpdateMenus();
    }

    public void SetMenuDisplayed(string menuName)
    {
        menuDisplayed = menuName;
        // Choosing a menu also shows the whole menu.
        menuShown = true;
        UpdateMenus();
    }

    public void ToggleMenu()
    {
        menuShown = !menuShown;
        UpdateMenus();
    }

    public bool Enabled()
    {
        return menuShown;
    }

    public void HideMenu()
    {
        menuShown = false;
        UpdateMenus();
    }

    public void ShowMenu()
    {
        menuShown = true;
        UpdateMenus();
    }

    private void UpdateMenus()
    {
        for (int i = 0; i < transform.childCount; ++i)
        {
            Transform menu = transform.GetChild(i);
            menu.gameObject.SetActive(menuShown && menu.name == menuDisplayed);
        }
    }
}
