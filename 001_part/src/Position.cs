/*
 * Column-and-row pair whose FixBounds wraps columns past the console buffer width into extra rows.
 */
using System;

public struct Position
{
    public int x;
    public int y;

    public Position(int X, int Y)
    {
        x = X;
        y = Y;
    }

    public void FixBounds()
    {

        this.y += (int)Math.Floor((float)x / Console.BufferWidth);
        this.x = x % Console.BufferWidth;
    }
}
