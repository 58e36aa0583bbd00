/*
 * One purchasable bike part: its section, its price and the four stats it adds to the bike.
 */
using System;
using UnityEngine;

public class BikePart : ScriptableObject
{
    public BikePartType Type;
    public string Description;
    public int Price;
    public int Stamina;
    public int Speed;
    public int Cardio;
    public int Strenght;
}
