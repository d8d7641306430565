# Stand-in for the native battle library "battle5-android": builds lib<name>.so, the file .NET's DllImport("battle5-android") finds on Linux.
# usage: sh build.sh <output dir>   (the directory of the built assemblies)
set -e
out="${1:?usage: sh build.sh <output dir>}"
mkdir -p "$out"
here="$(cd "$(dirname "$0")" && pwd)"
gcc -shared -fPIC -O2 -Wall -fvisibility=hidden -o "$out/libbattle5-android.so" "$here/battle5.c"
