// Stand-in for AwesomeCharts.LineChart, a UI line chart: plain component.
using UnityEngine;

namespace AwesomeCharts
{
    public class LineChart : MonoBehaviour
    {
    }
}
