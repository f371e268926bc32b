// The start: plays the engine's part of loading scenes and taking the player's input.
using UnityEngine;

static class Program
{
    static void Main(string[] args)
    {
    }
}
