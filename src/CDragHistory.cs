/*
 * Keeps a ring buffer of the last four momentum samples and averages only the ones added since the
 * last Clear, newest first.
 */
using UnityEngine;

public class CDragHistory
{
    const int HISTORY_COUNT = 4;

    int _Index;
    int _Count;
    float[] _History = new float[HISTORY_COUNT];

    public void Add(float momentum)
    {
        _Index = (_Index + 1) % HISTORY_COUNT;
        _Count = Mathf.Min(_Count + 1, HISTORY_COUNT);
        _History[_Index] = momentum;
    }

    public void Clear()
    {
        _Count = 0;
    }

    public float GetAverage()
    {
        if (_Count == 0)
            return 0f;

        float sum = 0f;
        for (int i = 0; i < _Count; i++)
        {
            // Walks backwards from the newest slot; with _Index 1 and _Count 3 it reads slots 1, 0
            // and 3, so stale values past _Count are ignored.
            int index = (_Index + HISTORY_COUNT - i) % HISTORY_COUNT;
            sum += _History[index];
        }
        return sum / _Count;
    }
}
