using UnityEngine;

namespace TORVEVIK.UnityToolkit {
}
