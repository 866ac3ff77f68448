/*
 * Holds a list of language names, an index into it and a main menu reference.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class TestChangeLang : MonoBehaviour
{
    public List<string> langs;
    public int idx;
    public MainMenuUI mainMenu;
}
