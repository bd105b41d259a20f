#!/usr/bin/env bash
# Run once as root: the Debian packages that the build, the tests and the start need.
set -e
export DEBIAN_FRONTEND=noninteractive
apt-get update
apt-get install -y --no-install-recommends xvfb xauth ffmpeg fonts-dejavu-core fontconfig
if [ "$(uname -m)" != "x86_64" ]; then
    # MonoGame's bundled native libraries are x86-64 only.
    apt-get install -y --no-install-recommends libsdl2-2.0-0 libopenal1 libfreeimage-dev libfreetype-dev
fi
# dotnet-mgcb 3.8.3 looks for ffmpeg and ffprobe under these names.
ln -sf "$(command -v ffmpeg)" /usr/local/bin/mgcb-ffmpeg
ln -sf "$(command -v ffprobe)" /usr/local/bin/mgcb-ffprobe
