/*
 * A fixed set of preset Turkish chat messages, kept in a public static mutable List so that all
 * code reads and can change the one shared copy.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChatText
{
    public static List<string> Messages = new List<string>()
    {
        "Haha",
        "Güzel taş",
        "Biraz hızlı oynayalım!",
        "Merhaba",
        "Gelsin paracıklar :)",
        ":)",
        ":(",
        "Offff",
        "Çok sıkıcı",
        "Çok yavaş oynuyorsunuz!",
        "Biraz hızlanın.",
        "Elim çok iyi.",
        "Okey bende!",
        "Sıkıldım",
        "Elime bakma!",
        "Bugün iyi kazandım",
        "Bu masa uğurlu",
        "Saat kaç oldu?",
        "Bu oyuna bayıldım",
        "Cymevan Games 1 Numara",
        "Elim çok kötü",
    };
}
