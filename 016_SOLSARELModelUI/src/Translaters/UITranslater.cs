namespace SOLSAREL.ModelUI.Translaters
{
    public static class UITranslater
    {
    }
}
