// Stand-in for the obfuscator's runtime that was compiled into the plug-in: `Module.eh<T>(key)`
// ... `Module.el<T>(key)` and `cy.bv(key)` returned the product's own hidden strings, `cy.fmh`,
// `cy.fnn`, `cy.fnw` its hidden icons. Nothing is decoded here: each call answers an opaque token,
// a hash of the method name and key formatted as a GUID (so the call sites that build a Guid from
// it work), and each icon is a blank placeholder bitmap.
using System;
using System.Drawing;
using System.Security.Cryptography;
using System.Text;

internal static class Module
{
    internal static T eh<T>(int key) => Token<T>(nameof(eh), key);
    internal static T ei<T>(int key) => Token<T>(nameof(ei), key);
    internal static T ej<T>(int key) => Token<T>(nameof(ej), key);
    internal static T ek<T>(int key) => Token<T>(nameof(ek), key);
    internal static T el<T>(int key) => Token<T>(nameof(el), key);

    private static T Token<T>(string method, int key) => (T)(object)Token(method, key);

    internal static string Token(string method, int key)
    {
        using (var md5 = MD5.Create())
            return new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes(method + ":" + key))).ToString();
    }
}

internal static class cy
{
    internal static string bv(int key) => Module.Token(nameof(bv), key);
    internal static Bitmap fmh => SYRONIX.GH.Properties.Resources.Blank;
    internal static Bitmap fnn => SYRONIX.GH.Properties.Resources.Blank;
    internal static Bitmap fnw => SYRONIX.GH.Properties.Resources.Blank;
}
