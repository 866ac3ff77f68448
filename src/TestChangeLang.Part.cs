public partial class TestChangeLang
{
    public void Start()
    {
        if (langs.Count > 0 && WordlistManager.instance != null)
        {
            // The double modulo wraps negative values: idx -1 with 3 languages gives ((-1%3)+3)%3
            // = 2.
            idx = (idx % langs.Count + langs.Count) % langs.Count;
            WordlistManager.instance.currentLanguage = langs[idx];
        }
    }
}
