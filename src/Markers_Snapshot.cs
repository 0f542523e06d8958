namespace Agilent.CYVOTOR.Explorer.Applications.GPSA {
using System.Windows.Forms;

using Agilent.CYVOTOR.Explorer.ApplicationComponents.Markers;
using Agilent.CYVOTOR.Explorer.Utility;

using Agilent.Cdf.Api;
using Agilent.Cdf.Api.UI;
using Agilent.Cdf.Api.UI.UIAdapters;

using GPSA_Constants = global::Agilent.CYVOTOR.Explorer.Applications.GPSA.Constants;


}
