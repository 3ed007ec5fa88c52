/*
 * A Rewired controller template that exposes flight pedals as three axes: left pedal, right pedal
 * and slide.
 */
#pragma warning disable 1591
namespace Rewired {

    public interface IFlightPedalsTemplate : IControllerTemplate {

        // pedals
        IControllerTemplateAxis leftPedal { get; }
        IControllerTemplateAxis rightPedal { get; }
        IControllerTemplateAxis slide { get; }

    }

}
