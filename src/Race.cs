/*
 * Creature races: hero is -1 and the rest run 1 to 5, with no member at 0.
 */
using UnityEngine;
using System.Security.Cryptography;

public enum Race
{
    hero = -1,
    human = 1,
    undead = 2,
    specter = 3,
    monster = 4,
    item = 5,
}
