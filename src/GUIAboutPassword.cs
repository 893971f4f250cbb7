public partial class GUIAbout {
    /// <summary>The key code of an email for a product ("Backgammon", "Subscription", "PayPerPlay").</summary>
    public static string generatePassword(string email, string product) {
        return Md5.Md5Sum(email + product + "YOUR_KEYCODE_SALT");
    }
}
