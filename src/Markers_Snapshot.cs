namespace Agilent.CYVOTOR.Explorer.Applications.GPSA {
using System.Windows.Forms;

using Agilent.CYVOTOR.Explorer.ApplicationComponents.Common;
using Agilent.CYVOTOR.Explorer.ApplicationComponents.Markers;
using Agilent.CYVOTOR.Explorer.Utility;
using Agilent.CYVOTOR.Explorer.Utility.UserMessages;

using Agilent.Cdf.Api;
using Agilent.Cdf.Api.Tracing;
using Agilent.Cdf.Api.UI;
using Agilent.Cdf.Api.UI.AdapterTypes;
using Agilent.Cdf.Api.UI.UIAdapters;

using Constants = global::Agilent.CYVOTOR.Explorer.ApplicationComponents.Common.Constants;
using GPSA_Constants = global::Agilent.CYVOTOR.Explorer.Applications.GPSA.Constants;


}
