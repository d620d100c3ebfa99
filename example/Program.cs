// The start: does the host's part for one game. It registers the table level, sits down as the
// menu's table button does (ButtonScripts.BtnGame) and runs the engine stand-in's frames until the
// win or lose screen opens or the pile runs out, printing the messages that appear on the way.
using System;
using UnityEngine;

int room = args.Length > 0 ? int.Parse(args[0]) : 1;
Host.RegisterLevel("Game", TableBuilder.Build);
new GameObject("Menu").AddComponent<ButtonScripts>().BtnGame(room);

string message = "", box = "";
Game game = null;
bool Ended() => game.winScreen.activeSelf || game.loseScreen.activeSelf || game.txtMessageBox.text == "Taş kalmadı.";
void Show()
{
    game = GameObject.FindGameObjectWithTag("Game").GetComponent<Game>();
    if (game.txtMessage.text != message && (message = game.txtMessage.text) != "")
        Console.WriteLine("Mesaj: " + message);
    if (game.txtMessageBox.text != box && (box = game.txtMessageBox.text) != "")
        Console.WriteLine("Mesaj kutusu: " + box);
}

Show();
// An hour of play on the stand-in's clock at the most.
for (int frame = 0; frame < 3600 / Host.Step && !Ended(); frame++)
{
    Host.Frame();
    Show();
}

GameObject opened = game.winScreen.activeSelf ? game.winScreen : game.loseScreen.activeSelf ? game.loseScreen : null;
if (opened != null)
{
    GameWinLoseScreen screen = opened.GetComponent<GameWinLoseScreen>();
    // The screen counts its cash up before its close button shows.
    for (int frame = 0; frame < 100000 && !screen.btnClose.activeSelf; frame++)
        Host.Frame();
    Console.WriteLine("Açılan ekran: " + opened.name);
    Console.WriteLine("  Oyuncu: " + screen.txtPlayerName.text + ", kat: " + screen.txtRate.text
        + ", toplam: " + screen.txtTotalCash.text + ", kazanılan/kaybedilen: " + screen.txtWinLoseCash.text);
}
else
{
    Console.WriteLine(Ended() ? "Oyun bitti: " + game.txtMessageBox.text : "Oyun bitmedi.");
}
Console.WriteLine("Oyuncunun parası: $" + PlayerProfile.PlayerCash);
Console.WriteLine("Hamle sayısı: " + game.numMoves);
