/*
 * Runs the Solver assembly's entry point with no arguments and empty standard input, captures its
 * console output, and checks the printed solution. The console is restored in finally because
 * other tests share it.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

public class SolverTests
{
    [Fact]
    public void Solver_PrintsTheShortestSolution_EndingWithTheBigPieceAtTheExit()
    {
        var output = new StringWriter();
        var (oldOut, oldIn) = (Console.Out, Console.In);
        Console.SetOut(output);
        Console.SetIn(new StringReader(""));
        try
        {
            Assembly.Load("Solver").EntryPoint.Invoke(null, new object[] { new string[0] });
        }
        finally
        {
            Console.SetOut(oldOut);
            Console.SetIn(oldIn);
        }
        var lines = output.ToString().Split('\n').Select(l => l.TrimEnd('\r')).ToList();
        // Each printed board follows a dashed line that ends in its step number. The last one
        // reads 28, and there are 29 such lines in all.
        int last = lines.FindLastIndex(l => l.StartsWith("-----"));
        Assert.Equal("--------------------------28", lines[last]);
        Assert.Equal(29, lines.Count(l => l.StartsWith("-----")));
        // The five lines after the last dashed line form a 5 by 5 board. Offsets 21 and 22 are the
        // second and third cells of its bottom row, which must hold the big piece.
        var board = string.Concat(lines.Skip(last + 1).Take(5));
        Assert.Equal(25, board.Length);
        Assert.Equal("22", board.Substring(21, 2));
    }
}
