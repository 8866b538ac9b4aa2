// Stand-in for the DOTween library: the project imports its namespace and uses nothing from it.
namespace DG.Tweening
{
}
