/*
 * Rebuilds quizList from a CSV asset with one QuizData per row. Each entry holds the answer text
 * and two item ID/count pairs, parsed as integers.
 */
using UnityEngine;
using System.Collections.Generic;

public class GMQuizLoader : ScriptableObject
{
    public List<GMData.QuizData> quizList = new List<GMData.QuizData>();

    public void LoadData(TextAsset textAssets)
    {
        // Clearing first means each load replaces the previous quizzes instead of adding to them.
        quizList.Clear();
        List<Dictionary<string, object>> quizes = ZKCSV.Read(textAssets);

        foreach (Dictionary<string, object> quizData in quizes)
        {
            GMData.QuizData quiz = new GMData.QuizData();

            quiz.ANSWER  = quizData["ANSWER"].ToString();
            quiz.ITEMID1 = int.Parse(quizData["ITEMID1"].ToString());
            quiz.CNT1    = int.Parse(quizData["CNT1"].ToString());
            quiz.ITEMID2 = int.Parse(quizData["ITEMID2"].ToString());
            quiz.CNT2    = int.Parse(quizData["CNT2"].ToString());

            quizList.Add(quiz);
        }
    }
}

namespace GMData
{
    [System.Serializable]
    public class QuizData
    {
        public int ITEMID1;
        public int CNT1;
        public int ITEMID2;
        public int CNT2;
        public string ANSWER = string.Empty;
    }
}
