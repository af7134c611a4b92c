/*
 * Declares one callback that takes the sending object and the index of an EQ band.
 */
namespace GARTALIN.Core.Features.EQ;

public interface IEQBandHolder
{
    void UpdateEQ(object sender, int bandIndex);
}
