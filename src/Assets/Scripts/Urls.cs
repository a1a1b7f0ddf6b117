/*
 * Holds the game's landing-page address and escapes strings for URLs, also encoding '#' as "%23".
 */
using System;
using UnityEngine;

namespace Assets.Scripts
{
    public class Urls
    {
        public static string GameLandingPage = "http://games-studio.example/games/wizard-swipe.html";


        public static string FormatUrl(string oldUrl)
        {
            var correctUrl = Uri.EscapeUriString("#" + oldUrl);
            correctUrl = correctUrl.Remove(0, 1).Replace("#", "%23");
            return correctUrl;
        }
    }
}
