/*
 * List helpers that return new lists and leave their inputs unchanged: a random reordering and a
 * concatenation.
 */
using System.Collections.Generic;
using System.Linq;

public static class Utils_List
{
    //打亂清單順序
    public static List<T> GetRandomList<T>(this List<T> inputList)
    {
        T[] copyArray = new T[inputList.Count];
        inputList.CopyTo(copyArray);

        List<T> copyList = new List<T>();
        copyList.AddRange(copyArray);

        List<T> outputList = new List<T>();
        System.Random random = new System.Random();

        // Each pass picks a random remaining index and moves that item to the output. Remove
        // deletes the first equal element, which for duplicate values keeps the same set of items.
        while (copyList.Count > 0)
        {
            int index = random.Next(0, copyList.Count);
            T item = copyList[index];
            copyList.Remove(item);
            outputList.Add(item);
        }

        return outputList;
    }

    //合併兩個清單
    public static List<T> ConcatList<T>(List<T> input1List, List<T> input2List)
    {
        return input1List.Concat(input2List).ToList();
    }
}
