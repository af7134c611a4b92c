/*
 * Feature contract with start and stop calls and a numeric test value set in between.
 */
namespace GARTALIN.Core.Features.Interfaces;

public interface IFrontPanelTest : IFeature
{
    void StartTest();
    void StopTest();
    void SetTestValue(int value);
}
