// Shared set-up: each test gets a fresh engine, game and data folder, started as Program starts it.
using System;
using System.IO;
using Host;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    public abstract class Play : IDisposable
    {
        protected readonly string Data = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        protected GameHost Host;
        protected string Out;

        /// <summary>Started as Program starts it, up to the first settled state.</summary>
        protected string Boot(bool printFps = false)
        {
            Host = new GameHost(Data, 1, printFps);
            return Out = Host.Start();
        }

        /// <summary>Booted; on a fresh folder lvl_1's intro is tapped through to the level.</summary>
        protected string Start()
        {
            Boot();
            return Screen == "cutscene_01" ? Run("tap 1 1") : Out;
        }

        /// <summary>A data folder started once: the game opens on the main menu.</summary>
        protected void StartAtMenu()
        {
            Start();
            Run("quit");
            Start();
        }

        /// <summary>The saved PlayerPrefs file as text.</summary>
        protected string Prefs { get { return File.ReadAllText(Path.Combine(Data, "PlayerPrefs.txt")); } }

        protected string Run(params string[] commands)
        {
            foreach (string c in commands) Out = Host.Run(c);
            return Out;
        }

        // The test's own completed sale: the store's product handed to the listener as a finished purchase.
        protected static void Sell(string name)
        {
            Product p = UnityPurchasing.controller.products.WithID("com.example.rescue." + name);
            GameController.Purchaser.ProcessPurchase(new PurchaseEventArgs(p));
        }

        protected static Vector3 HeroCell { get { return GameController.GAME.level.heroT.position; } }

        protected static int Coins { get { return GameController.decod(GameController.Player.coins); } }

        protected static string Screen { get { return GameController.Interface.cur_group; } }

        public void Dispose()
        {
            if (Directory.Exists(Data)) Directory.Delete(Data, true);
        }
    }
}
