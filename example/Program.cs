// The example program that a player starts: it loads a scene and reads commands from standard input.
using System;
using UnityEngine;

/// <summary>
/// 示例程序的入口。
/// </summary>
public static class Program
{
    /// <summary>
    /// 加载第一个参数名称的场景（默认 Endless），执行每行命令并显示屏幕，结束时保存设置。
    /// </summary>
    public static void Main (string[] args)
    {
        Player player = new Player(ExampleScene.Build(args.Length > 0 ? args[0] : "Endless"));
        Console.Write(player.Screen());
        string line = Console.ReadLine();
        while (line != null && player.Command(line) == true)
        {
            Console.Write(player.Screen());
            line = Console.ReadLine();
        }
        PlayerPrefs.Save();
    }
}
